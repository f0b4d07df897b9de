namespace Pritebex.Toolkit.Converters
{
    /// <summary>
    /// Tests on the values of a multi-binding.
    /// </summary>
    internal static class ObjectArrayExtensions
    {
        /// <summary>
        /// True when each value equals the next one; fewer than two values are equal.
        /// </summary>
        public static bool AreSequentialEqual(this object[] values)
        {
            for (int i = 1; i < values.Length; i++)
            {
                if (!object.Equals(values[i - 1], values[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when one of the values is the boolean true.
        /// </summary>
        public static bool ContainsTrue(this object[] values)
        {
            foreach (object value in values)
            {
                if (value is bool && (bool)value)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
