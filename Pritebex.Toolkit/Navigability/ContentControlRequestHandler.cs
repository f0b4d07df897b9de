/*
 * Handles navigation requests for one ContentControl. It first asks the current content whether it
 * may be left. It then loads the named view while ContentAssistant captures the request handlers
 * the view registers. Next it swaps the content and moves handler registrations on InternalService
 * from the old view to the new one. Any fragments are navigated last, and every path reports
 * exactly one NavigationResult through the callback.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pritebex.Toolkit.Navigability
{
    /// <summary>
    /// Shows in a ContentControl the view named by the navigation pattern's "View" entry.
    /// </summary>
    public class ContentControlRequestHandler : ContentRequestHandlerBase<ContentControl>
    {
        private const string ViewKey = "View";

        public ContentControlRequestHandler(ContentControl element) :
            base(element)
        {
        }

        public override bool CanProcessRequest(NavigationContext context)
        {
            // LoadView throws for an unknown view id, so the id is checked first.
            return ContentLoader.CanLoadView(context.Pattern[ViewKey]);
        }

        protected override void ProcessRequest(ContentControl targetElement, NavigationContext context, Action<NavigationResult> navigationCallback)
        {
            // Empty content yields an empty array, so the leave check runs over no views.
            var views = targetElement.Content != null ? new[] { targetElement.Content } : new object[0];
            RequestNavigateFromOnViews(views, context, canNavigate =>
            {
                if (canNavigate)
                {
                    // False only when the loader produced no view.
                    bool isNavigationProcessed = NavigateToView(targetElement, context);
                    if (isNavigationProcessed && context.Fragments != null && context.Fragments.Count > 0)
                    {
                        // Fragments run after the new view's handlers are registered, so they can
                        // reach handlers that view supplies.
                        RequestNavigateToFragments(context.Fragments, (result, error) =>
                        {
                            // A null result means the fragment navigation failed, and its error is
                            // reported. Any other result counts as success.
                            if (result == null)
                            {
                                navigationCallback(new NavigationResult(context, error));
                            }
                            else
                            {
                                navigationCallback(new NavigationResult(context, true));
                            }
                        });
                    }
                    else
                    {
                        navigationCallback(new NavigationResult(context, isNavigationProcessed));
                    }
                }
                else
                {
                    // A current view refused to be left, so the content is not changed.
                    navigationCallback(new NavigationResult(context, false));
                }
            });
        }

        /// <summary>
        /// Replaces the content with the requested view and moves the request handlers of the old
        /// view to the new one.
        /// </summary>
        private bool NavigateToView(ContentControl targetElement, NavigationContext context)
        {
            // The shared registry of request handlers keyed by name. Removing and adding here
            // decides which handlers requests can reach.
            var connector = InternalService;

            var oldView = targetElement.Content as DependencyObject;
            if (oldView != null)
            {
                IDictionary<string, IRequestHandler> requestHandlers = ContentAssistant.GetContentRequestHandlers(oldView);
                if (requestHandlers != null)
                {
                    foreach (var item in requestHandlers)
                    {
                        // The old view's keys are removed before the new view registers its own,
                        // which may reuse the same keys.
                        connector.RemoveRequestHandler(item.Key);
                    }
                }
            }

            object view = null;
            IDictionary<string, IRequestHandler> contentRequestHandlers = null;
            // The first callback runs before the view is built, so capture starts before any
            // registration. The second callback receives the built view.
            ContentLoader.LoadView(context.Pattern[ViewKey], () =>
            {
                // Collects the handlers that the view registers while being built.
                contentRequestHandlers = ContentAssistant.BeginInternalViewCreation();
            }, loadedView =>
            {
                view = loadedView;
            });
            // Called whether or not a view was produced. It receives null if the first callback
            // never ran.
            ContentAssistant.EndInternalViewCreation(contentRequestHandlers);

            if (view == null)
            {
                // At this point the old view's handlers are already removed, but it stays as
                // Content.
                return false;
            }

            DoNavigateToOnView(view, context);
            // DoNavigateToOnView runs on the new view before it is set as Content.
            targetElement.Content = view;

            var dependencyObject = view as DependencyObject;
            if (dependencyObject != null)
            {
                if (contentRequestHandlers != null && contentRequestHandlers.Count > 0)
                {
                    // Stored on the view so that a later navigation away can find these handlers
                    // with GetContentRequestHandlers and remove them.
                    ContentAssistant.SetContentRequestHandlers(dependencyObject, contentRequestHandlers);
                }
                else
                {
                    // With nothing captured, the handlers already attached to the view are used.
                    contentRequestHandlers = ContentAssistant.GetContentRequestHandlers(dependencyObject);
                }

                if (contentRequestHandlers != null)
                {
                    foreach (var item in contentRequestHandlers)
                    {
                        // Registers each handler under its key on the shared service.
                        connector.AddRequestHandler(item.Key, item.Value);
                    }
                }
            }
            return true;
        }
    }
}
