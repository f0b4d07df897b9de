namespace Pritebex.Toolkit.Navigability
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Represents navigation parameters..
    /// </summary>
    public class NavigationPattern : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly IList<KeyValuePair<string, string>> _entries = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Initializes a new instance of the NavigationPattern class.
        /// </summary>
        /// <param name="source">The navigation uri absolute path sections.</param>
        /// <param name="startIndex">The start position.</param>
        /// <param name="endIndex">The end position.</param>
        internal NavigationPattern(string[] source, int startIndex, int endIndex)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // An odd number of segments cannot form key/value pairs and is rejected. Only the
            // lower bound is checked against the array itself.
            if (startIndex < 0 || ((endIndex - startIndex) % 2) != 0)
            {
                throw new ArgumentException("Invalid pattern in the source");
            }

            // The segments pair up in order. For example, [a, 1, b, 2] gives a=1 and b=2.
            for (int i = startIndex; i < endIndex; i += 2)
            {
                _entries.Add(new KeyValuePair<string, string>(source[i], source[i + 1]));
            }
        }

        /// <summary>
        /// Gets property value using associated property name.
        /// </summary>
        /// <param name="key">The property name.</param>
        /// <returns>The property value.</returns>
        public string this[string key]
        {
            get
            {
                foreach (KeyValuePair<string, string> kvp in _entries)
                {
                    // Keys are compared without regard to case. If a key appears more than once,
                    // the first entry wins.
                    if (string.Compare(kvp.Key, key, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return kvp.Value;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Method enables methodical creation of the navigation patterns.
        /// </summary>
        /// <param name="key">The property name.</param>
        /// <param name="value">The property value.</param>
        public void Add(string key, string value)
        {
            // Add does not replace an existing key. The indexer keeps returning the earlier value.
            _entries.Add(new KeyValuePair<string, string>(key, value));
        }

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _entries.GetEnumerator();
        }

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns>The enumerator.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _entries.GetEnumerator();
        }

        /// <summary>
        /// Convert the instance of the object to a string.
        /// </summary>
        /// <returns>The string representation of the object.</returns>
        public override string ToString()
        {
            // Writes the pairs back as alternating segments. For example, a=1 and b=2 give
            // "a/1/b/2".
            return string.Join("/", GetAllKeyValues(_entries).ToArray());
        }

        private static IEnumerable<string> GetAllKeyValues(IList<KeyValuePair<string, string>> entries)
        {
            foreach (var pair in entries)
            {
                yield return pair.Key;
                yield return pair.Value;
            }
        }
    }
}
