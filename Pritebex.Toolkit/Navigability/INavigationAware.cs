namespace Pritebex.Toolkit.Navigability
{
    /// <summary>
    /// Provides methods that are called on elements during a navigation.
    /// </summary>
    public interface INavigationAware
    {
        /// <summary>
        /// Occurs when the object is being navigated to.
        /// </summary>
        /// <param name="navigationContext">Contextual information about the navigation.</param>
        void OnNavigatedTo(NavigationContext navigationContext);
        /// <summary>
        /// Occurs when the object is navigating away.
        /// </summary>
        /// <param name="navigationContext">Contextual information about the navigation.</param>
        void OnNavigatedFrom(NavigationContext navigationContext);
    }
}
