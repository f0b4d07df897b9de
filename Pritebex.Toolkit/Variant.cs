namespace Pritebex.Toolkit
{
    using System;
    using System.Collections;
    using System.Globalization;

    /// <summary>
    /// A set of utility members that provide uniform way to deal with.
    /// </summary>
    public static class Variant
    {
        /// <summary>
        /// The function exam the two objects passed in to determine if they are equal, if
        /// the objects are null they are handled based on .net conversions rules.
        /// </summary>
        /// <param name="value1">Then o1.</param>
        /// <param name="value2">Then o2.</param>
        /// <returns>The comparison result.</returns>
        public static long Compare(object value1, object value2)
        {
            return Variant.Compare(value1, value2, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The function exam the two objects passed in to determine if they are equal, if
        /// the objects are null they are handled based on .net conversions rules.
        /// </summary>
        /// <param name="value1">Then o1.</param>
        /// <param name="value2">Then o2.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>The comparison result.</returns>
        public static long Compare(object value1, object value2, CultureInfo culture)
        {
            // A null sorts before any non-null value and two nulls compare equal, so the null
            // checks must come before any ToString or conversion call below.
            if (value1 == null)
            {
                return value2 == null ? 0 : -1;
            }
            else 
            {
                if (value2 == null)
                {
                    return 1;
                }
            }

            // Small integers and bool compare as differences of Int64 values. For example 5
            // against "3" gives 2, and true against 0 gives 1. Callers should test only the sign,
            // because the difference can overflow for values far apart.
            if (value1 is int || value1 is uint || value1 is short || value1 is ushort || value1 is bool || value1 is long)
            {
                long result = Convert.ToInt64(value1, culture);
                result -= Convert.ToInt64(value2, culture);

                return result;
            }

            // An array or collection compares its length with a number, which may be given as
            // text. For example, three items against "2" gives 1.
            Array array = value1 as Array;
            if (array != null)
            {
                string text = value2 as string;
                if (text != null)
                {
                    return array.LongLength - long.Parse(text, culture);
                }

                return array.LongLength - Convert.ToInt64(value2, culture);
            }

            ICollection coll = value1 as ICollection;
            if (coll != null)
            {
                string text = value2 as string;
                if (text != null)
                {
                    return coll.Count - long.Parse(text, culture);
                }

                return coll.Count - Convert.ToInt64(value2, culture);
            }

            // A Version compares with a Version or with a version string. Any other type leaves
            // ver2 null, and a non-null Version always sorts after null.
            Version ver = value1 as Version;
            if (ver != null)
            {
                Version ver2 = value2 as Version;
                if (ver2 == null)
                {
                    string text = value2 as string;
                    if (text != null)
                    {
                        ver2 = new Version(text);
                    }
                }

                return ver.CompareTo(ver2);
            }

            // Every other type falls back to a case-sensitive comparison of its string form in the
            // given culture.
            return string.Compare(value1.ToString(), value2.ToString(), false, culture);
        }
    }
}
