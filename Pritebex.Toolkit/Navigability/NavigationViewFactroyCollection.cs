namespace Pritebex.Toolkit.Navigability
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows;
    using Pritebex.Toolkit.Extensibility;

    /// <summary>
    /// Registry for view factory instances.
    /// </summary>
    internal sealed class NavigationViewFactroyCollection : KeyedCollection<string, Factory<FrameworkElement, NavigationViewMetadata>>
    {
        /// <summary>
        /// Initializes a new instance of the NavigationViewFactroyCollection class.
        /// </summary>
        public NavigationViewFactroyCollection()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        /// <summary>
        /// Get the key of the Factory instance.
        /// </summary>
        /// <param name="item">The factory instance.</param>
        /// <returns>The factory key.</returns>
        protected override string GetKeyForItem(Factory<FrameworkElement, NavigationViewMetadata> item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // The key comes from the view id, so a factory whose metadata id is null cannot be
            // added.
            return item.Metadata.Id;
        }
    }
}
