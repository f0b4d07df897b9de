using System;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Pritebex.Toolkit.Navigability
{
	/// <summary>
	/// Extends a basic attached behavior for binding a navigation service's
	/// request handlers' navigation history to a navigation journal.
	/// </summary>
    /// <typeparam name="T">
    /// Specifies the type of <see cref="FrameworkElement"/> to which
    /// the behavior is attached.
    /// </typeparam>
    internal abstract class NavigationJournalBehaviorBase<T>
        where T : FrameworkElement
    {
        /// <summary>
        /// Stores the behaviors TargetObject
        /// </summary>
        private WeakReference _target;

        /// <summary>
        /// This holds the subscribed delegate so that Unbind can remove exactly the instance that
        /// was added, and so Unbind knows whether a binding exists at all.
        /// </summary>
        private EventHandler<NotifyRequestHandlerChangedEventArgs> _bindingHandler;

        #region Constructors

        /// <summary>
        /// Intialize the behavior with the object that it is attached to.
        /// </summary>
        /// <param name="targetObject">
        /// The <see cref="UIElement"/> to attach this behavior to.
        /// </param>
        public NavigationJournalBehaviorBase(T targetObject)
        {
            if (null == targetObject)
            {
                throw new ArgumentNullException("targetObject");
            }

            // The target is held weakly so that this behavior does not keep the element alive on
            // its own.
            _target = new WeakReference(targetObject);

            // Binding to the service is tied to Loaded and Unloaded, so the service's event does
            // not hold unloaded elements. The element can load and unload many times.
            targetObject.Loaded += this.OnTargetObjectLoaded;
            targetObject.Unloaded += this.OnTargetObjectUnloaded;
        }

        #endregion // Constructors

        /// <summary>
        /// Gets the object for which this behavior was defined.
        /// </summary>
        /// <value>
        /// The target <see cref="UIElement"/> of this behavior.
        /// </value>
        public T TargetObject
        {
            get
            {
                return (_target.Target as T);
            }
        }

        /// <summary>
        /// Executes the <see cref="UpdateJournal"/> method with
        /// the default <see cref="INavigationService"/>.
        /// </summary>
        public void UpdateNavigationJournal()
        {
            // The service may be null here, and UpdateJournal then clears the journal.
            INavigationService ns = ServiceLocator.GetInstance<INavigationService>(null);
            this.UpdateJournal(ns, null);
        }

        /// <summary>
        /// Sets a behavior to empty state for garbage collection.
        /// </summary>
        public void Release()
        {
            T obj = this.TargetObject;
            if (null != obj)
            {
                obj.Loaded -= this.OnTargetObjectLoaded;

                obj.Unloaded -= this.OnTargetObjectUnloaded;

                // This must run while the target is still reachable. Once _target is null,
                // TargetObject would throw and the event handlers could no longer be removed.
                this.UnbindNavigationService();

                // After this call, TargetObject and a second Release would throw a
                // NullReferenceException, so Release is meant to be called once.
                _target = null;
            }
        }

        /// <summary>
        /// Binds a service to an <see cref="EventHandler"/> and calls the method
        /// <see cref="UpdateJournal"/>.
        /// </summary>
        private void BindNavigationService()
        {
            // With no registered service nothing is subscribed, so the later Unbind does nothing.
            INavigationService ns = ServiceLocator.GetInstance<INavigationService>(null);
            if (null != ns)
            {
                // Loaded without an Unloaded in between keeps the existing subscription, so only
                // one is ever left for Unbind to remove.
                if (null == _bindingHandler)
                {
                    EventHandler<NotifyRequestHandlerChangedEventArgs> handler = OnNavigationServiceRequestHandlerChanged;
                    ns.RequestHandlerChanged += handler;
                    _bindingHandler = handler;
                }

                // A null request forces a full rebind to the current handler's journal.
                this.UpdateJournal(ns, null);
            }
        }

        private void UnbindNavigationService()
        {
            if (null != _bindingHandler)
            {
                // This uses the overload without an argument, unlike the bind path. The service
                // must still be resolvable here.
                INavigationService ns = ServiceLocator.GetInstance<INavigationService>();
                ns.RequestHandlerChanged -= _bindingHandler;
                _bindingHandler = null;
                // Passing a null service makes subclasses drop their journal and with it the
                // EntriesChanged subscription.
                this.UpdateJournal(null, null);
            }
        }

        /// <summary>
        /// Updates the journal tracked by this behavior.
        /// </summary>
        /// <param name="ns">
        /// The <see cref="INavigationService"/>  with which to synchronize journals.
        /// </param>
        protected abstract void UpdateJournal(INavigationService ns, string request);

        /// <summary>
        /// Executes <see cref="BindNavigationService"/> when the object is loaded.
        /// </summary>
        /// <param name="sender">The loaded object.</param>
        /// <param name="e">event data.</param>
        private void OnTargetObjectLoaded(object sender, RoutedEventArgs e)
        {
            this.BindNavigationService();
        }

        /// <summary>
        /// Executes <see cref="UnbindNavigationService"/> when the object is unloaded.
        /// </summary>
        /// <param name="sender">The unloaded object.</param>
        /// <param name="e">
        /// Event arguments
        /// </param>
        private void OnTargetObjectUnloaded(object sender, RoutedEventArgs e)
        {
            this.UnbindNavigationService();
        }

        private void OnNavigationServiceRequestHandlerChanged(object sender, NotifyRequestHandlerChangedEventArgs e)
        {
            // The sender is taken to be the service itself. The changed handler's id lets
            // subclasses ignore changes that do not concern them.
            UpdateJournal((INavigationService)sender, e.Id);
        }
    }
}
