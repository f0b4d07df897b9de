/*
 * Base of request handlers that navigate one framework element. It holds the element through a
 * weak reference, so the handler does not keep it alive, and gives it a journal that records each
 * successful navigation. The public ProcessRequest checks that the element still exists and hands
 * it to the subclass's ProcessRequest. It wraps the callback so the journal is updated before the
 * caller hears the result. Static helpers let subclasses ask views and their data contexts, one at
 * a time and asynchronously, whether they may be left, and tell them of arrival.
 * RequestNavigateToFragments chains fragment contexts through the handlers the navigation service
 * finds for them, each starting only after the previous one succeeded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Pritebex.Toolkit.Navigability
{
    /// <summary>
    /// Request handler of one element, held weakly; it keeps the element's navigation journal.
    /// </summary>
    public abstract class ContentRequestHandlerBase<T> : IRequestHandler where T : FrameworkElement
    {
        /// <summary>
        /// Weak, so the handler does not keep the element from being garbage collected; IsValid and
        /// ProcessRequest check whether it is gone.
        /// </summary>
        private readonly WeakReference _target;
        /// <summary>
        /// Created once per handler and owned by it; the journal replays its entries back through
        /// this handler's ProcessRequest.
        /// </summary>
        private readonly RequestNavigationJournal _journal;

        protected ContentRequestHandlerBase(T targetElement)
        {
            if (targetElement == null)
            {
                throw new ArgumentNullException("targetElement");
            }
            _target = new WeakReference(targetElement);
            // Passes this handler as owner, so the journal's GoBack and GoForward call
            // ProcessRequest on it.
            _journal = new RequestNavigationJournal(this);
            ContentAssistant.SetNavigationJournal(targetElement, _journal);
        }

        /// <summary>
        /// False once the element has been collected; NavigationService and
        /// RequestNavigateToFragment then report NavigationInvalidHandlerException instead of
        /// calling this handler.
        /// </summary>
        public bool IsValid
        {
            get { return _target.Target != null; }
        }

        public IRequestNavigationJournal Journal
        {
            get { return _journal; }
        }

        /// <summary>
        /// Looked up from ServiceLocator on every access rather than stored;
        /// RequestNavigateToFragment uses it to find each fragment's handler.
        /// </summary>
        protected INavigationConnector InternalService
        {
            get { return ServiceLocator.GetInstance<INavigationService>(); }
        }

        protected INavigationContentLoader ContentLoader
        {
            get { return ServiceLocator.GetInstance<INavigationContentLoader>(); }
        }

        public abstract bool CanProcessRequest(NavigationContext context);

        /// <summary>
        /// Subclasses do the navigation on a live element here and must call navigationCallback
        /// with the result, or neither the journal nor the caller is told.
        /// </summary>
        protected abstract void ProcessRequest(T targetElement, NavigationContext context, Action<NavigationResult> navigationCallback);

        /// <summary>
        /// A successful navigation is recorded in the journal, unless it replays the journal.
        /// </summary>
        public void ProcessRequest(NavigationContext context, Action<NavigationResult> navigationCallback)
        {
            // Read once into a local, which holds the element strongly for the rest of this call
            // so it cannot be collected midway.
            var targetElement = _target.Target as T;
            if (targetElement == null)
            {
                if (navigationCallback != null)
                {
                    // A collected element is reported as an invalid handler, the same error
                    // NavigationService gives when no handler is found.
                    navigationCallback(new NavigationResult(context, new NavigationInvalidHandlerException(context.Request)));
                }
                return;
            }

            ProcessRequest(targetElement, context, result =>
            {
                // A Result that is not true is not recorded. A journal replay arrives as a context
                // implementing ITransactionProperty and is skipped, because Record would otherwise
                // drop the forward history on every GoBack.
                if (result.Result == true && !(context is ITransactionProperty))
                {
                    _journal.Record(context.Uri);
                }
                if (navigationCallback != null)
                {
                    navigationCallback(result);
                }
            });
        }

        /// <summary>
        /// Asks the views and their data contexts in turn whether they may be left; the first
        /// refusal answers false. Otherwise they are told they are navigated from, and true is
        /// answered.
        /// </summary>
        protected static void RequestNavigateFromOnViews(IEnumerable views, NavigationContext context, Action<bool> callback)
        {
            // Flattens each view followed by its data context into one ordered list. For example,
            // views A and B with data contexts a and b give A, a, B, b, and confirmations are
            // asked in that order.
            var targets = new List<object>();
            foreach (var view in views)
            {
                targets.Add(view);
                var element = view as FrameworkElement;
                // Only FrameworkElements have their data context added; a null data context adds
                // nothing.
                if (element != null && element.DataContext != null)
                {
                    targets.Add(element.DataContext);
                }
            }
            ConfirmNavigationFrom(targets, 0, context, callback);
        }

        /// <summary>
        /// Resumes the scan at index. It returns as soon as it hands control to an asynchronous
        /// confirmation, and that confirmation's callback continues from the next index, so at most
        /// one confirmation is pending at a time.
        /// </summary>
        private static void ConfirmNavigationFrom(IList<object> targets, int index, NavigationContext context, Action<bool> callback)
        {
            for (; index < targets.Count; index++)
            {
                var confirm = targets[index] as IConfirmNavigationRequest;
                if (confirm != null)
                {
                    // The position after this target, where the scan resumes if it agrees.
                    int next = index + 1;
                    confirm.ConfirmNavigationRequest(context, canNavigate =>
                    {
                        if (canNavigate)
                        {
                            ConfirmNavigationFrom(targets, next, context, callback);
                        }
                        else
                        {
                            // A refusal stops the scan, and no target is told OnNavigatedFrom.
                            callback(false);
                        }
                    });
                    return;
                }
            }

            // Reached once every confirming target agreed, or when none implements
            // IConfirmNavigationRequest. All targets, including those without confirmation, are
            // then told OnNavigatedFrom before true is answered.
            foreach (var target in targets)
            {
                var aware = target as INavigationAware;
                if (aware != null)
                {
                    aware.OnNavigatedFrom(context);
                }
            }
            callback(true);
        }

        /// <summary>
        /// Tells the view and its data context that they are navigated to.
        /// </summary>
        protected static void DoNavigateToOnView(object view, NavigationContext context)
        {
            // The view is told before its data context.
            var aware = view as INavigationAware;
            if (aware != null)
            {
                aware.OnNavigatedTo(context);
            }

            var element = view as FrameworkElement;
            if (element != null)
            {
                aware = element.DataContext as INavigationAware;
                if (aware != null)
                {
                    aware.OnNavigatedTo(context);
                }
            }
        }

        /// <summary>
        /// Passes the fragments in order to their request handlers. The callback gets the last
        /// result, or null and the error of the first fragment that failed.
        /// </summary>
        protected void RequestNavigateToFragments(ReadOnlyCollection<NavigationContext> fragments, Action<NavigationResult, Exception> callback)
        {
            // Starts with no last result, so an empty fragment list answers null with no error.
            RequestNavigateToFragment(fragments, 0, null, callback);
        }

        private void RequestNavigateToFragment(ReadOnlyCollection<NavigationContext> fragments, int index, NavigationResult lastResult, Action<NavigationResult, Exception> callback)
        {
            if (index >= fragments.Count)
            {
                callback(lastResult, null);
                return;
            }

            var fragment = fragments[index];
            // Each fragment is routed by its own Request through the navigation service, not
            // necessarily to this handler.
            var handler = InternalService.GetRequestHandler(fragment.Request);
            if (handler == null || !handler.IsValid)
            {
                callback(null, new NavigationInvalidHandlerException(fragment.Request));
                return;
            }
            if (!handler.CanProcessRequest(fragment))
            {
                // A fragment its handler declines ends the chain with neither result nor error,
                // and the later fragments are not tried.
                callback(null, null);
                return;
            }

            handler.ProcessRequest(fragment, result =>
            {
                if (result.Result == true)
                {
                    // Each fragment starts only after the one before it succeeded; the latest
                    // success is carried along and becomes the final result.
                    RequestNavigateToFragment(fragments, index + 1, result, callback);
                }
                else
                {
                    // The first failure ends the chain and passes its Error, which may be null
                    // when the handler answered false without an error.
                    callback(null, result.Error);
                }
            });
        }
    }
}
