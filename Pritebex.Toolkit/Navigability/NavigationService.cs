/*
 * Routes a URI to a request handler by the Request id parsed into a NavigationContext, using a
 * case-insensitive registry of handlers. RequestNavigate raises Navigating first. It then sends
 * the result through one wrapper that raises NavigationCompleted before the caller's callback,
 * whether the handler was missing, declined, or processed the request. Adding or removing a
 * handler raises RequestHandlerChanged with the id.
 */
using System;
using System.Collections.Generic;

namespace Pritebex.Toolkit.Navigability
{
    /// <summary>
    /// Passes navigation requests to the request handler registered under the requested id.
    /// Ids are matched without regard to case.
    /// </summary>
    public class NavigationService : INavigationService
    {
        /// <summary>
        /// OrdinalIgnoreCase makes Home and home one id, matching
        /// NavigationContextExtensions.AreNavigationRequestEqual.
        /// </summary>
        private readonly Dictionary<string, IRequestHandler> _handlers = new Dictionary<string, IRequestHandler>(StringComparer.OrdinalIgnoreCase);

        public event EventHandler<NotifyRequestHandlerChangedEventArgs> RequestHandlerChanged;

        public event EventHandler<NavigationEventArgs> Navigating;

        public event EventHandler<NavigationCompletedEventArgs> NavigationCompleted;

        /// <summary>
        /// A handler added under an id already in use replaces the former one.
        /// </summary>
        public void AddRequestHandler(string id, IRequestHandler handler)
        {
            // The indexer replaces silently where Dictionary.Add would throw on a duplicate id;
            // the Add action is raised either way.
            _handlers[id] = handler;
            OnRequestHandlerChanged(NotifyRequestHandlerChangedAction.Add, id);
        }

        public bool RemoveRequestHandler(string id)
        {
            // An unknown id returns false and raises no event.
            if (!_handlers.Remove(id))
            {
                return false;
            }
            OnRequestHandlerChanged(NotifyRequestHandlerChangedAction.Remove, id);
            return true;
        }

        public IRequestHandler GetRequestHandler(string id)
        {
            IRequestHandler handler;
            // Dictionary.TryGetValue throws on a null key, so a context with a null Request is
            // checked first and finds no handler.
            if (id != null && _handlers.TryGetValue(id, out handler))
            {
                return handler;
            }
            return null;
        }

        public bool CanRequestNavigate(Uri uri)
        {
            var context = new NavigationContext(uri);
            var handler = GetRequestHandler(context.Request);
            // Makes the same three checks as RequestNavigate without raising events, so true means
            // RequestNavigate would reach ProcessRequest.
            return handler != null && handler.IsValid && handler.CanProcessRequest(context);
        }

        /// <summary>
        /// The callback always gets a result: an error when no valid handler has the requested id,
        /// false when the handler cannot process the request.
        /// </summary>
        public void RequestNavigate(Uri uri, Action<NavigationResult> navigationCallback)
        {
            var context = new NavigationContext(uri);
            // Copying the event to a local means a handler removed between the check and the call
            // cannot leave a null to invoke.
            var navigating = Navigating;
            if (navigating != null)
            {
                navigating(this, new NavigationEventArgs(context));
            }

            Action<NavigationResult> completed = result =>
            {
                var navigationCompleted = NavigationCompleted;
                if (navigationCompleted != null)
                {
                    navigationCompleted(this, new NavigationCompletedEventArgs(result));
                }
                if (navigationCallback != null)
                {
                    navigationCallback(result);
                }
            };

            var handler = GetRequestHandler(context.Request);
            if (handler == null || !handler.IsValid)
            {
                completed(new NavigationResult(context, new NavigationInvalidHandlerException(context.Request)));
            }
            else if (!handler.CanProcessRequest(context))
            {
                completed(new NavigationResult(context, false));
            }
            else
            {
                // completed is passed on directly, so NavigationCompleted is raised only when the
                // handler calls back, possibly later.
                handler.ProcessRequest(context, completed);
            }
        }

        private void OnRequestHandlerChanged(NotifyRequestHandlerChangedAction action, string id)
        {
            var handler = RequestHandlerChanged;
            if (handler != null)
            {
                handler(this, new NotifyRequestHandlerChangedEventArgs(action, id));
            }
        }
    }
}
