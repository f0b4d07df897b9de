namespace Pritebex.Toolkit.Extensibility
{
    /// <summary>
    /// Specifies the extensions cache mode.
    /// </summary>
    public enum FactoryCacheMode : int
    {
        /// <summary>
        /// No caching.
        /// </summary>
        None = 0,
        /// <summary>
        /// Extensions are cached as long as the Clr runs and references to them are not null.
        /// </summary>
        Clr,
        /// <summary>
        /// Extensions are only cached for the rest of the lifetime of the <see cref="Registration"/> instance.
        /// </summary>
        Singleton,
        /// <summary>
        /// Extensions are cached as long as the Clr runs and references to them are not null.
        /// </summary>
        Default = Clr,
    }
}
