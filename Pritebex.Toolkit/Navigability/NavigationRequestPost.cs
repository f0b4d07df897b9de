using System;
using System.Windows.Threading;

namespace Pritebex.Toolkit.Navigability
{
    /// <summary>
    /// Posts a navigation request again while its handler is not there yet.
    /// </summary>
    internal static class NavigationRequestPost
    {
        /// <summary>
        /// Requests the context's URI again at background priority for as long as it fails with
        /// NavigationInvalidHandlerException within maxMilliseconds, then calls the callback with
        /// the last result.
        /// </summary>
        public static void Express(INavigationService service, NavigationContext context, Action<NavigationResult> callback, int maxMilliseconds)
        {
            DateTime deadline = DateTime.UtcNow.AddMilliseconds(maxMilliseconds);
            Post(service, context.Uri, callback, deadline);
        }

        private static void Post(INavigationService service, Uri uri, Action<NavigationResult> callback, DateTime deadline)
        {
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                service.RequestNavigate(uri, result =>
                {
                    if (result.Error is NavigationInvalidHandlerException && DateTime.UtcNow < deadline)
                    {
                        Post(service, uri, callback, deadline);
                    }
                    else if (callback != null)
                    {
                        callback(result);
                    }
                });
            }));
        }
    }
}
