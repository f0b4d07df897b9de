namespace Pritebex.Toolkit.Input
{
    /// <summary>
    /// Specifies identifiers for keyboard keys.
    /// </summary>
    public enum Key : byte
    {
        None = 0x00,
        /// <summary>
        /// Byte value for the ALT key.
        /// </summary>
        Menu = 0x12, // ALT key
    }
}
