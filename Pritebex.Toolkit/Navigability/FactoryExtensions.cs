namespace Pritebex.Toolkit.Navigability
{
    using System.Windows;
    using Pritebex.Toolkit.Extensibility;

    /// <summary>
    /// Metadata driven view factory.
    /// </summary>
    internal static class FactoryExtensions
    {
        /// <summary>
        /// Method returns an instance of the view based on cache mode specified in action metadata.
        /// </summary>
        /// <param name="factory">The factory instance.</param>
        /// <returns>The view instance.</returns>
        public static object GetOrCreateView(this Factory<FrameworkElement, NavigationViewMetadata> factory)
        {
            // Whether a cached instance is reused or a new view is built depends only on the cache
            // mode declared in the view's metadata.
            return factory.GetOrCreate(factory.Metadata.CacheMode);
        }
    }
}
