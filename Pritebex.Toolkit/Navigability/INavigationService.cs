using System;

namespace Pritebex.Toolkit.Navigability
{
    /// <summary>
    /// Provides methods for performing a navigation.
    /// </summary>
    public interface INavigationService : INavigationConnector
    {
        /// <summary>
        /// Determines whether the navigation request can be processed. 
        /// </summary>
        /// <param name="uri">The <see cref="Uri"/> of the content of interest.</param>
        /// <returns>True if the request can be performed, false otherwise.</returns>
        Boolean CanRequestNavigate(Uri uri);
        /// <summary>
        /// Performs a navigation request to the passed URI.
        /// </summary>
        /// <param name="uri">The <see cref="Uri"/> of the content of interest.</param>
        /// <param name="navigationCallback">An optional delegate to invoke when the navigation completed.</param>
        void RequestNavigate(Uri uri, Action<NavigationResult> navigationCallback);

        /// <summary>
        /// Occurs when a navigation request was performed.
        /// </summary>
        event EventHandler<NavigationEventArgs> Navigating;
        /// <summary>
        /// Occurs when a navigation request completed.
        /// </summary>
        event EventHandler<NavigationCompletedEventArgs> NavigationCompleted;
    }
}
