using System;


namespace Pritebex.Toolkit.Navigability
{
    /// <summary>
    /// Provides methods to confirm a navigation request.
    /// </summary>
    public interface IConfirmNavigationRequest
    {
        /// <summary>
        /// Answers by calling the callback with true to continue, or false to cancel the
        /// navigation.
        /// </summary>
        void ConfirmNavigationRequest(NavigationContext navigationContext, Action<Boolean> continuationCallback);
    }
}
