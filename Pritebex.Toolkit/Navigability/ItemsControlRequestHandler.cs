/*
 * Handles a navigation request on an ItemsControl. It first asks the current items whether they
 * may be left, then replaces them with views loaded from the request pattern's "List" entry, and
 * finally navigates to any fragments. While swapping views, it moves request handlers: those
 * attached to the old views are unregistered from the shared InternalService, and those of the new
 * views are registered. The outcome always reaches the caller through navigationCallback, never as
 * a return value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Pritebex.Toolkit.Navigability
{
    public class ItemsControlRequestHandler : ContentRequestHandlerBase<ItemsControl>
    {
        public ItemsControlRequestHandler(ItemsControl element):
            base(element)
        {
        }

        /// <summary>
        /// Accepts every context; no request is filtered out here.
        /// </summary>
        public override bool CanProcessRequest(NavigationContext context)
        {
            return true;
        }

        protected override void ProcessRequest(ItemsControl targetElement, NavigationContext context, Action<NavigationResult> navigationCallback)
        {
            // The callback receives whether the current items allow leaving; the items are
            // replaced only when it is true, and otherwise the result is false.
            RequestNavigateFromOnViews(targetElement.Items, context, canNavigate =>
            {
                if (canNavigate)
                {
                    bool isNavigationProcessed = NavigateToView(targetElement, context);
                    // Fragments are navigated only when the views were replaced and at least one
                    // fragment exists, so the final result waits for fragment navigation.
                    if(isNavigationProcessed && context.Fragments != null && context.Fragments.Count > 0)
                    {
                        RequestNavigateToFragments(context.Fragments, (result, error) =>
                         {
                            // A null fragment result reports the error it came with; any non-null
                            // result counts as success.
                            if(result == null)
                            {
                               navigationCallback(new NavigationResult(context, error));
                            }else
                            {
                               navigationCallback(new NavigationResult(context, true));
                            }
                        });
                    }else
                    {
                        // Reached when there are no fragments or when NavigateToView returned
                        // false because the context was null.
                        navigationCallback(new NavigationResult(context, isNavigationProcessed));
                    }
                    
                }
                else
                {
                    navigationCallback(new NavigationResult(context, false));
                }
            });
        }

        /// <summary>
        /// Creates the target element's views according to the requesting identifier.
        /// </summary>
        /// <param name="targetElement">The content control.</param>
        private bool NavigateToView(ItemsControl targetElement, NavigationContext context)
        {
            var connector = InternalService;

            // Handlers attached to each old item that is a DependencyObject are unregistered by
            // key before the items are cleared, so their keys do not stay registered after the
            // views are gone.
            foreach (var view in targetElement.Items)
            {
                var obj = view as DependencyObject;
                if (obj != null)
                {
                    IDictionary<string, IRequestHandler> requestHandlers = ContentAssistant.GetContentRequestHandlers(obj);
                    if (requestHandlers != null)
                    {
                        foreach (var item in requestHandlers)
                        {
                            connector.RemoveRequestHandler(item.Key);
                        }
                    }
                }
            }

            targetElement.Items.Clear();

            // With a null context the items are still cleared, but nothing is loaded and false is
            // returned.
            if(context != null)
            {
                IDictionary<string, IRequestHandler> contentRequestHandlers = null;

                // The first delegate starts collecting handlers through BeginInternalViewCreation;
                // the second ends that collection and receives the created view.
                ContentLoader.LoadViewsFromTag(context.Pattern["List"], () =>
                {
                    contentRequestHandlers = ContentAssistant.BeginInternalViewCreation();
                }, view =>
                {
                    ContentAssistant.EndInternalViewCreation(contentRequestHandlers);

                    if (view != null)
                    {
                        DoNavigateToOnView(view, context);
                        targetElement.Items.Add(view);

                        var dependencyObject = view as DependencyObject;
                        if (dependencyObject != null)
                        {
                            // Handlers collected during creation are attached to the view; if none
                            // were collected, the handlers already attached to the view are used
                            // instead. In both cases they are then registered with the connector
                            // by key.
                            if (contentRequestHandlers.Count > 0)
                            {
                                ContentAssistant.SetContentRequestHandlers(dependencyObject, contentRequestHandlers);
                            }else
                            {
                                contentRequestHandlers = ContentAssistant.GetContentRequestHandlers(dependencyObject);
                            }

                            if(contentRequestHandlers != null)
                            {
                                foreach (var item in contentRequestHandlers)
                                {
                                    connector.AddRequestHandler(item.Key, item.Value);
                                }
                            }
                        }
                    }
                });
                // True is returned even if loading produced no views.
                return true;
            }
            return false;
        }
    }
}
