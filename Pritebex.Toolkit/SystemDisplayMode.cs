namespace Pritebex.Toolkit
{
    /// <summary>
    /// Specifies the display mode of the system.
    /// </summary>
    public enum SystemDisplayMode : int
    {
        /// <summary>
        /// Flag-like values; Unknown is -1.
        /// </summary>
        None = 0,
        Computer = 1,
        Duplicate = 2,
        Extend = 4,
        Projector = 8,
        Unknown = -1,
    }
}
