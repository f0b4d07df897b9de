namespace Pritebex.Toolkit.Win32
{
    /// <summary>
    /// Restricts the value types RegGetValue reads.
    /// </summary>
    internal enum RegistryKeyValueFlags
    {
        /// <summary>
        /// No restriction on the value type.
        /// </summary>
        Any = 0xFFFF,
    }
}
