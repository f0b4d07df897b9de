using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls.Primitives;
using Pritebex.Toolkit.Navigability;

namespace Pritebex.Toolkit.Behaviors
{
    /// <summary>
    /// This is an attached behavior for any object that derives from ButtonBase. 
    /// </summary>
    /// <example>
    /// <![CDATA[
    /// <Button Content="Close" Behaviors:ButtonBehavior.CanCloseWindow="True" />
    /// ]]>
    /// </example>
    public static class ButtonBehavior
    {
        #region NavigateOn...

        /// <summary>
        /// Attached property defining a URI that is passed to the <see cref="INavigationService"/>
        /// when the dependency object on which this
        /// behavior is declared is clicked.
        /// </summary>
        /// <remarks>
        /// Note: this property doesn't work unless the object has
        /// a EventInfo instance for the event named "Click".
        /// </remarks>
        public static readonly DependencyProperty NavigateUriProperty =
            DependencyProperty.RegisterAttached(
                name: "NavigateUri",
                propertyType: typeof(Uri),
                ownerType: typeof(ButtonBehavior),
                defaultMetadata: new PropertyMetadata(OnNavigateUriChanged));

        #region NavigateUri Attached Property Accessors

        /// <summary>
        /// Gets the <see cref="NavigateUriProperty"/> value of an object.
        /// </summary>
        /// <param name="obj">Object from which to get the <see cref="NavigateUriProperty"/> value.</param>
        /// <returns><see cref="NavigateUriProperty"/> value of <paramref name="obj"/>.</returns>
        [System.ComponentModel.TypeConverter(typeof(UriTypeConverter))]
        public static Uri GetNavigateUri(DependencyObject obj)
        {
            return (Uri)obj.GetValue(ButtonBehavior.NavigateUriProperty);
        }

        /// <summary>
        /// Sets <paramref name="value"/> as the <see cref="NavigateUriProperty" /> value for an object.
        /// </summary>
        /// <param name="obj">Object of which to set the <see cref="NavigateUriProperty" /> value.</param>
        /// <param name="value"><see cref="NavigateUriProperty" /> value for <paramref name="obj"/>.</param>
        public static void SetNavigateUri(DependencyObject obj, Uri value)
        {
            obj.SetValue(ButtonBehavior.NavigateUriProperty, value);
        }

        #endregion // NavigateUri Attached Property Accessors

        /// <summary>
        /// Handles <see cref="NavigateUriProperty" /> changes.
        /// </summary>
        /// <param name="d">Source of the change.</param>
        /// <param name="e">Event arguments.</param>
        private static void OnNavigateUriChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Click is looked up by reflection, so any object with an event named Click can
            // navigate, not only a ButtonBase. An object without one is ignored without notice.
            Type type = d.GetType();

            EventInfo eventInfo = type.GetEvent("Click");
            if (eventInfo != null)
            {
                ToggleButton toggleButton = d as ToggleButton;

                // A null Uri detaches the behavior. Removing a handler that was never added does
                // nothing, so clearing twice is harmless.
                if ((Uri)e.NewValue == null)
                {
                    eventInfo.RemoveEventHandler(d,
                        new RoutedEventHandler(ButtonBehavior.NavigateOnButtonClick));

                    if (toggleButton != null)
                    {
                        // Only a ToggleButton gets the companion behavior that keeps IsChecked in
                        // line with the current journal entry.
                        ButtonBehavior.ToggleNavigateUriBehavior behavior =
                            ButtonBehavior.GetToggleNavigateUriBehavior(toggleButton);

                        if (behavior != null)
                        {
                            // Release unhooks Loaded, Unloaded and the navigation service before
                            // the stored behavior is cleared. Clearing it without releasing would
                            // leave those subscriptions alive.
                            behavior.Release();

                            toggleButton.ClearValue(ButtonBehavior.ToggleNavigateUriBehaviorProperty);
                        }
                    }
                }
                else
                {
                    // The previous handler is removed first, so changing from one non-null Uri to
                    // another keeps a single handler. The Uri itself is read again at click time,
                    // so every navigation goes to the newest value.
                    eventInfo.RemoveEventHandler(d,
                        new RoutedEventHandler(ButtonBehavior.NavigateOnButtonClick));
                    eventInfo.AddEventHandler(d,
                        new RoutedEventHandler(ButtonBehavior.NavigateOnButtonClick));

                    if (toggleButton != null)
                    {
                        // An existing behavior is reused, so its Context is taken from the new
                        // Uri and the checked state follows the new address.
                        ButtonBehavior.ToggleNavigateUriBehavior behavior =
                            ButtonBehavior.GetOrCreateToggleNavigateUriBehavior(toggleButton);
                        behavior.UpdateContext((Uri)e.NewValue);

                        // This runs the first journal lookup right away, so IsChecked is correct
                        // even before the button raises Loaded.
                        behavior.UpdateNavigationJournal();
                    }
                }
            }
        }

        private static void NavigateOnButtonClick(object sender, RoutedEventArgs e)
        {
            DependencyObject obj = (DependencyObject)sender;
            // The Uri is read at click time rather than captured, so the click always uses the
            // current property value.
            Uri uri = ButtonBehavior.GetNavigateUri(obj);

            // This resolves the service on every click, so it picks up whichever
            // INavigationService is registered at that moment.
            ServiceLocator.GetInstance<INavigationService>()
                .SendOrPostNavigate(uri);
        }

        #region ToggleNavigateUriBehavior Attached Property

        /// <summary>
        /// Defines a behavior for a <see cref="ToggleButton"/> used
        /// in conjunction with the <see cref="ButtonBehavior.NavigateUriProperty"/>.
        /// </summary>
        internal sealed class ToggleNavigateUriBehavior
            : NavigationJournalEntriesBehaviorBase<ToggleButton>
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ToggleNavigateUriBehavior"/> class.
            /// </summary>
            /// <param name="toggleButton">The toggle button.</param>
            public ToggleNavigateUriBehavior(ToggleButton toggleButton)
                :
            base(toggleButton)
            {
                // The Context is taken from the Uri set at construction and is refreshed by
                // UpdateContext when NavigateUri changes later.
                this.Context = new NavigationContext(
                    ButtonBehavior.GetNavigateUri(toggleButton));
            }

            /// <summary>
            /// Gets the navigation.
            /// </summary>
            /// <value>
            /// The navigation.
            /// </value>
            public NavigationContext Context { get; private set; }

            /// <summary>
            /// Takes <paramref name="uri"/> as the context and recomputes the checked state.
            /// </summary>
            /// <param name="uri">The new navigate URI.</param>
            public void UpdateContext(Uri uri)
            {
                this.Context = new NavigationContext(uri);
                this.OnJournalEntriesChanged();
            }

            /// <summary>
            /// Updates the journal.
            /// </summary>
            /// <param name="ns">The ns.</param>
            protected override void UpdateJournal(INavigationService ns, string request)
            {
                ToggleButton button = TargetObject;
                if ((null != button) && (null != ns))
                {
                    // A null request means a full refresh. Otherwise only a change to the handler
                    // for this button's own request replaces the journal, and other handlers'
                    // changes are ignored.
                    if ((null == request) || NavigationContextExtensions.AreNavigationRequestEqual(request, Context.Request))
                    {
                        IRequestHandler handler = ns.GetRequestHandler(Context.Request);

                        // Setting Journal raises OnJournalEntriesChanged, which recomputes
                        // IsChecked. A missing handler leaves the button unchecked.
                        Journal = ((null != handler) ? handler.Journal : null);
                        // After a matching request or a full refresh this returns. An unrelated
                        // request id leaves the current journal in place.
                        return;
                    }
                }
                else
                {
                    // Losing the target or the service drops the journal. That unsubscribes from
                    // EntriesChanged and unchecks the button.
                    Journal = null;
                }
            }

            /// <summary>
            /// Called when [journal entries changed].
            /// </summary>
            protected override void OnJournalEntriesChanged()
            {
                ToggleButton button = TargetObject;
                if (null != button)
                {
                    IRequestNavigationJournal journal = this.Journal;
                    if (null != journal)
                    {
                        // The button is checked only while the journal's current entry matches
                        // this button's navigation context.
                        button.IsChecked = NavigationContextExtensions.AreNavigationEqual(this.Context, Journal.CurrentEntry);
                    }
                    else
                    {
                        button.IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="ToggleNavigateUriBehaviorProperty"/> value of an object.
        /// </summary>
        /// <param name="obj">Object from which to get the <see cref="ToggleNavigateUriBehaviorProperty"/> value.</param>
        /// <returns><see cref="ToggleNavigateUriBehaviorProperty"/> value of <paramref name="obj"/>.</returns>
        private static ToggleNavigateUriBehavior GetToggleNavigateUriBehavior(DependencyObject obj)
        {
            return (ToggleNavigateUriBehavior)obj.GetValue(ButtonBehavior.ToggleNavigateUriBehaviorProperty);
        }

        /// <summary>
        /// Sets <paramref name="value"/> as the <see cref="ToggleNavigateUriBehaviorProperty" /> value for an object.
        /// </summary>
        /// <param name="obj">Object of which to set the <see cref="ToggleNavigateUriBehaviorProperty" /> value.</param>
        /// <param name="value"><see cref="ToggleNavigateUriBehaviorProperty" /> value for <paramref name="obj"/>.</param>
        private static void SetToggleNavigateUriBehavior(DependencyObject obj, ToggleNavigateUriBehavior value)
        {
            obj.SetValue(ButtonBehavior.ToggleNavigateUriBehaviorProperty, value);
        }

        /// <summary>
        /// Gets the or create toggle navigate URI behavior.
        /// </summary>
        /// <param name="toggleButton">The toggle button.</param>
        private static ToggleNavigateUriBehavior GetOrCreateToggleNavigateUriBehavior(ToggleButton toggleButton)
        {
            ToggleNavigateUriBehavior behavior = ButtonBehavior.GetToggleNavigateUriBehavior(toggleButton);
            if (null == behavior)
            {
                // One behavior is kept per button in a private attached property, so repeated
                // changes never stack more than one.
                behavior = new ToggleNavigateUriBehavior(toggleButton);
                ButtonBehavior.SetToggleNavigateUriBehavior(toggleButton, behavior);
            }

            return (behavior);
        }

        /// <summary>
        /// Readonly dependency used by <see cref="ToggleNavigateUriBehavior"/> attached
        /// behavior.
        /// </summary>
        private static readonly DependencyProperty ToggleNavigateUriBehaviorProperty =
            DependencyProperty.RegisterAttached(
                name: "ToggleNavigateUriBehavior",
                propertyType: typeof(ToggleNavigateUriBehavior),
                ownerType: typeof(ButtonBehavior),
                defaultMetadata: new PropertyMetadata());

        #endregion // ToggleNavigateUriBehavior Attached Property

        #endregion // NavigateOn...

        #region EnableGoBackOnHandler

        /// <summary>
        /// The string names the request whose handler's journal the button steps back through. A
        /// null or empty value detaches the behavior.
        /// </summary>
        public static readonly DependencyProperty EnableGoBackOnHandlerProperty =
            DependencyProperty.RegisterAttached(
                name: "EnableGoBackOnHandler",
                propertyType: typeof(string),
                ownerType: typeof(ButtonBehavior),
                defaultMetadata: new PropertyMetadata(OnEnableGoBackOnHandlerChanged));

        #region EnableGoBackOnHandler Attached Property Accessors

        /// <summary>
        /// Gets the <see cref="EnableGoBackOnHandlerProperty"/> value of an object.
        /// </summary>
        /// <param name="obj">Object from which to get the <see cref="EnableGoBackOnHandlerProperty"/> value.</param>
        /// <returns><see cref="EnableGoBackOnHandlerProperty"/> value of <paramref name="obj"/>.</returns>
        public static string GetEnableGoBackOnHandler(DependencyObject obj)
        {
            return (string)obj.GetValue(ButtonBehavior.EnableGoBackOnHandlerProperty);
        }

        /// <summary>
        /// Sets <paramref name="value"/> as the <see cref="EnableGoBackOnHandlerProperty" /> value for an object.
        /// </summary>
        /// <param name="obj">Object of which to set the <see cref="EnableGoBackOnHandlerProperty" /> value.</param>
        /// <param name="value"><see cref="EnableGoBackOnHandlerProperty" /> value for <paramref name="obj"/>.</param>
        public static void SetEnableGoBackOnHandler(DependencyObject obj, string value)
        {
            obj.SetValue(ButtonBehavior.EnableGoBackOnHandlerProperty, value);
        }

        #endregion // EnableGoBackOnHandler Attached Property Accessors

        /// <summary>
        /// Gets the <see cref="GoBackOnAttachedContentBehaviorProperty"/> value of an object.
        /// </summary>
        /// <param name="obj">Object from which to get the <see cref="GoBackOnAttachedContentBehaviorProperty"/> value.</param>
        /// <returns><see cref="GoBackOnAttachedContentBehaviorProperty"/> value of <paramref name="obj"/>.</returns>
        private static GoBackOnAttachedHandlerBehavior GetGoBackOnAttachedContentBehavior(DependencyObject obj)
        {
            return (GoBackOnAttachedHandlerBehavior)obj.GetValue(ButtonBehavior.GoBackOnAttachedContentBehaviorProperty);
        }

        /// <summary>
        /// Sets <paramref name="value"/> as the <see cref="GoBackOnAttachedContentBehaviorProperty" /> value for an object.
        /// </summary>
        /// <param name="obj">Object of which to set the <see cref="GoBackOnAttachedContentBehaviorProperty" /> value.</param>
        /// <param name="value"><see cref="GoBackOnAttachedContentBehaviorProperty" /> value for <paramref name="obj"/>.</param>
        private static void SetGoBackOnAttachedContentBehavior(DependencyObject obj, GoBackOnAttachedHandlerBehavior value)
        {
            obj.SetValue(ButtonBehavior.GoBackOnAttachedContentBehaviorProperty, value);
        }

        /// <summary>
        /// Handles <see cref="EnableGoBackOnHandlerProperty" /> changes.
        /// </summary>
        /// <param name="obj">Source of the change.</param>
        /// <param name="e">Event arguments.</param>
        private static void OnEnableGoBackOnHandlerChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ButtonBase button = obj as ButtonBase;
            if (null != button)
            {
                // A null or empty string detaches the behavior and releases it. The Command it
                // assigned stays on the button.
                if (String.IsNullOrEmpty((string)e.NewValue))
                {
                    GoBackOnAttachedHandlerBehavior behavior =
                        ButtonBehavior.GetGoBackOnAttachedContentBehavior(button);

                    if (null != behavior)
                    {
                        behavior.Release();

                        button.ClearValue(ButtonBehavior.GoBackOnAttachedContentBehaviorProperty);
                    }
                }
                else
                {
                    GoBackOnAttachedHandlerBehavior behavior =
                        ButtonBehavior.GetOrCreateGoBackOnAttachedContentBehavior(button);
                    
                    // This binds the journal at once, so CanExecute is right before Loaded fires.
                    behavior.UpdateNavigationJournal();
                }
            }
        }

        /// <summary>
        /// Gets the or create go back on attached content behavior.
        /// </summary>
        /// <param name="button">The button.</param>
        private static GoBackOnAttachedHandlerBehavior GetOrCreateGoBackOnAttachedContentBehavior(ButtonBase button)
        {
            GoBackOnAttachedHandlerBehavior behavior =
                ButtonBehavior.GetGoBackOnAttachedContentBehavior(button);

            if (null == behavior)
            {
                behavior = new GoBackOnAttachedHandlerBehavior(button);

                ButtonBehavior.SetGoBackOnAttachedContentBehavior(button, behavior);
            }

            return (behavior);
        }

        /// <summary>
        /// Defines a behavior for <see cref="ButtonBase"/> with
        /// the <see cref="ButtonBehavior.EnableGoBackOnHandlerProperty"/>
        /// attached behavior.
        /// </summary>
        internal sealed class GoBackOnAttachedHandlerBehavior
            : NavigationJournalEntriesBehaviorBase<ButtonBase>
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="GoBackOnAttachedHandlerBehavior"/> class.
            /// </summary>
            /// <param name="button">The button.</param>
            public GoBackOnAttachedHandlerBehavior(ButtonBase button)
                :
            base(button)
            {
                // This replaces any Command already on the button. CanExecute follows
                // journal.CanGoBack, so the button is disabled when there is no journal or no
                // history to go back to.
                button.Command = new DelegateCommand<object>(this.GoBackOnAttachedHandler, this.CanGoBackOnAttachedHandler);
            }

            #region DelegateCommand GoBackOnAttachedHandler

            /// <summary>
            /// Navigates back on attached handler.
            /// </summary>
            /// <param name="parameter">The parameter.</param>
            void GoBackOnAttachedHandler(object parameter)
            {
                IRequestNavigationJournal journal = Journal;
                if (null != journal)
                {
                    journal.GoBack();
                }
            }

            /// <summary>
            /// Determines whether this instance can navigate back on attached handler.
            /// </summary>
            /// <param name="parameter">The parameter.</param>
            bool CanGoBackOnAttachedHandler(object parameter)
            {
                IRequestNavigationJournal journal = Journal;
                if (null != journal)
                {
                    return (journal.CanGoBack);
                }

                return (false);
            }

            /// <summary>
            /// Updates journal.
            /// </summary>
            /// <param name="ns">The ns.</param>
            /// <param name="requestId">The request that changed.</param>
            protected override void UpdateJournal(INavigationService ns, string requestId)
            {
                ButtonBase button = TargetObject;
                if ((null != button) && (null != ns))
                {
                    string request = ButtonBehavior.GetEnableGoBackOnHandler(button);

                    // This rebinds only when the changed handler id matches this button's request,
                    // or when the refresh is a full one (null id).
                    if ((null == requestId) || NavigationContextExtensions.AreNavigationRequestEqual(requestId, request))
                    {
                        IRequestHandler handler = ns.GetRequestHandler(request);

                        Journal = ((null != handler) ? handler.Journal : null);
                        return;
                    }
                }
                else
                {
                    Journal = null;
                }
            }

            /// <summary>
            /// Called when [journal entries changed].
            /// </summary>
            protected override void OnJournalEntriesChanged()
            {
                ButtonBase button = TargetObject;
                if (null != button)
                {
                    DelegateCommand<object> command = button.Command as DelegateCommand<object>;
                    if (null != command)
                    {
                        // Command state is not polled, so the button's enabled state only updates
                        // when CanExecuteChanged is raised here.
                        command.RaiseCanExecuteChanged();
                    }
                }
            }

            #endregion // DelegateCommand GoBackOnAttachedHandler
        }

        /// <summary>
        /// Readonly dependency used by <see cref="GoBackOnAttachedHandlerBehavior"/> attached
        /// behavior.
        /// </summary>
        private static readonly DependencyProperty GoBackOnAttachedContentBehaviorProperty =
            DependencyProperty.RegisterAttached(
                name: "GoBackOnAttachedContentBehavior",
                propertyType: typeof(GoBackOnAttachedHandlerBehavior),
                ownerType: typeof(ButtonBehavior),
                defaultMetadata: new PropertyMetadata());

        #endregion // EnableGoBackOnHandler

        #region EnableGoForwardOnHandler

        /// <summary>
        /// The string names the request whose handler's journal the button steps forward through. A
        /// null or empty value detaches the behavior.
        /// </summary>
        public static readonly DependencyProperty EnableGoForwardOnHandlerProperty =
            DependencyProperty.RegisterAttached(
                name: "EnableGoForwardOnHandler",
                propertyType: typeof(string),
                ownerType: typeof(ButtonBehavior),
                defaultMetadata: new PropertyMetadata(OnEnableGoForwardOnHandlerChanged));

        #region EnableGoForwardOnHandler Attached Property Accessors

        /// <summary>
        /// Gets the <see cref="EnableGoForwardOnHandlerProperty"/> value of an object.
        /// </summary>
        /// <param name="obj">Object from which to get the <see cref="EnableGoForwardOnHandlerProperty"/> value.</param>
        /// <returns><see cref="EnableGoForwardOnHandlerProperty"/> value of <paramref name="obj"/>.</returns>
        public static string GetEnableGoForwardOnHandler(DependencyObject obj)
        {
            return (string)obj.GetValue(ButtonBehavior.EnableGoForwardOnHandlerProperty);
        }

        /// <summary>
        /// Sets <paramref name="value"/> as the <see cref="EnableGoForwardOnHandlerProperty" /> value for an object.
        /// </summary>
        /// <param name="obj">Object of which to set the <see cref="EnableGoForwardOnHandlerProperty" /> value.</param>
        /// <param name="value"><see cref="EnableGoForwardOnHandlerProperty" /> value for <paramref name="obj"/>.</param>
        public static void SetEnableGoForwardOnHandler(DependencyObject obj, string value)
        {
            obj.SetValue(ButtonBehavior.EnableGoForwardOnHandlerProperty, value);
        }

        #endregion // EnableGoForwardOnHandler Attached Property Accessors

        /// <summary>
        /// Gets the <see cref="GoForwardOnAttachedContentBehaviorProperty"/> value of an object.
        /// </summary>
        /// <param name="obj">Object from which to get the <see cref="GoForwardOnAttachedContentBehaviorProperty"/> value.</param>
        /// <returns><see cref="GoForwardOnAttachedContentBehaviorProperty"/> value of <paramref name="obj"/>.</returns>
        private static GoForwardOnAttachedHandlerBehavior GetGoForwardOnAttachedContentBehavior(DependencyObject obj)
        {
            return (GoForwardOnAttachedHandlerBehavior)obj.GetValue(ButtonBehavior.GoForwardOnAttachedContentBehaviorProperty);
        }

        /// <summary>
        /// Sets <paramref name="value"/> as the <see cref="GoForwardOnAttachedContentBehaviorProperty" /> value for an object.
        /// </summary>
        /// <param name="obj">Object of which to set the <see cref="GoForwardOnAttachedContentBehaviorProperty" /> value.</param>
        /// <param name="value"><see cref="GoForwardOnAttachedContentBehaviorProperty" /> value for <paramref name="obj"/>.</param>
        private static void SetGoForwardOnAttachedContentBehavior(DependencyObject obj, GoForwardOnAttachedHandlerBehavior value)
        {
            obj.SetValue(ButtonBehavior.GoForwardOnAttachedContentBehaviorProperty, value);
        }

        /// <summary>
        /// Handles <see cref="EnableGoForwardOnHandlerProperty" /> changes.
        /// </summary>
        /// <param name="obj">Source of the change.</param>
        /// <param name="e">Event arguments.</param>
        private static void OnEnableGoForwardOnHandlerChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ButtonBase button = obj as ButtonBase;
            if (null != button)
            {
                // A null or empty string detaches and releases the behavior, but the Command it
                // assigned stays on the button.
                if (String.IsNullOrEmpty((string)e.NewValue))
                {
                    GoForwardOnAttachedHandlerBehavior behavior =
                        ButtonBehavior.GetGoForwardOnAttachedContentBehavior(button);

                    if (null != behavior)
                    {
                        behavior.Release();

                        button.ClearValue(ButtonBehavior.GoForwardOnAttachedContentBehaviorProperty);
                    }
                }
                else
                {
                    GoForwardOnAttachedHandlerBehavior behavior =
                        ButtonBehavior.GetOrCreateGoForwardOnAttachedContentBehavior(button);

                    behavior.UpdateNavigationJournal();
                }
            }
        }

        /// <summary>
        /// Gets the or create go forward on attached content behavior.
        /// </summary>
        /// <param name="button">The button.</param>
        private static GoForwardOnAttachedHandlerBehavior GetOrCreateGoForwardOnAttachedContentBehavior(ButtonBase button)
        {
            GoForwardOnAttachedHandlerBehavior behavior =
                ButtonBehavior.GetGoForwardOnAttachedContentBehavior(button);

            if (null == behavior)
            {
                behavior = new GoForwardOnAttachedHandlerBehavior(button);

                ButtonBehavior.SetGoForwardOnAttachedContentBehavior(button, behavior);
            }

            return (behavior);
        }

        /// <summary>
        /// Defines a behavior for <see cref="ButtonBase"/> with
        /// the <see cref="ButtonBehavior.EnableGoForwardOnHandlerProperty"/>
        /// attached behavior.
        /// </summary>
        internal sealed class GoForwardOnAttachedHandlerBehavior
            : NavigationJournalEntriesBehaviorBase<ButtonBase>
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="GoForwardOnAttachedHandlerBehavior"/> class.
            /// </summary>
            /// <param name="button">The button.</param>
            public GoForwardOnAttachedHandlerBehavior(ButtonBase button)
                :
            base(button)
            {
                // This replaces any Command already on the button. The button is enabled only
                // while the bound journal reports CanGoForward.
                button.Command = new DelegateCommand<object>(this.GoForwardOnAttachedHandler, this.CanGoForwardOnAttachedHandler);
            }

            #region DelegateCommand GoForwardOnAttachedHandler

            /// <summary>
            /// Navigates forward on attached handler.
            /// </summary>
            /// <param name="parameter">The parameter.</param>
            void GoForwardOnAttachedHandler(object parameter)
            {
                IRequestNavigationJournal journal = Journal;
                if (null != journal)
                {
                    journal.GoForward();
                }
            }

            /// <summary>
            /// Determines whether this instance can navigate forward on attached handler.
            /// </summary>
            /// <param name="parameter">The parameter.</param>
            bool CanGoForwardOnAttachedHandler(object parameter)
            {
                IRequestNavigationJournal journal = Journal;
                if (null != journal)
                {
                    return (journal.CanGoForward);
                }

                return (false);
            }

            /// <summary>
            /// Updates journal.
            /// </summary>
            /// <param name="ns">The ns.</param>
            /// <param name="requestId">The request that changed.</param>
            protected override void UpdateJournal(INavigationService ns, string requestId)
            {
                ButtonBase button = TargetObject;
                if ((null != button) && (null != ns))
                {
                    string request = ButtonBehavior.GetEnableGoForwardOnHandler(button);

                    // This rebinds only for a full refresh (null id) or a change to the handler
                    // named by this button's request.
                    if ((null == requestId) || NavigationContextExtensions.AreNavigationRequestEqual(requestId, request))
                    {
                        IRequestHandler handler = ns.GetRequestHandler(request);

                        Journal = ((null != handler) ? handler.Journal : null);
                        return;
                    }
                }
                else
                {
                    Journal = null;
                }
            }

            /// <summary>
            /// Called when [journal entries changed].
            /// </summary>
            protected override void OnJournalEntriesChanged()
            {
                ButtonBase button = TargetObject;
                if (null != button)
                {
                    DelegateCommand<object> command = button.Command as DelegateCommand<object>;
                    if (null != command)
                    {
                        // This re-queries CanGoForward so the button enables or disables as the
                        // history changes.
                        command.RaiseCanExecuteChanged();
                    }
                }
            }

            #endregion // DelegateCommand GoForwardOnAttachedHandler
        }

        /// <summary>
        /// Readonly dependency used by <see cref="GoForwardOnAttachedHandlerBehavior"/> attached
        /// behavior.
        /// </summary>
        private static readonly DependencyProperty GoForwardOnAttachedContentBehaviorProperty =
            DependencyProperty.RegisterAttached(
                name: "GoForwardOnAttachedContentBehavior",
                propertyType: typeof(GoForwardOnAttachedHandlerBehavior),
                ownerType: typeof(ButtonBehavior),
                defaultMetadata: new PropertyMetadata());

        #endregion // EnableGoForwardOnHandler

        #region CanCloseWindow

        /// <summary>
        /// Attached property defining weather the object's window
        /// can be closed when the object is clicked.
        /// </summary>
        public static readonly DependencyProperty CanCloseWindowProperty =
            DependencyProperty.RegisterAttached(
                name: "CanCloseWindow",
                propertyType: typeof(Boolean),
                ownerType: typeof(ButtonBehavior),
                defaultMetadata: new FrameworkPropertyMetadata(false, OnCanCloseWindowChanged));

        #region CanCloseWindow Attached Property Accessors

        /// <summary>
        /// Gets the <see cref="CanCloseWindowProperty"/> value of an object.
        /// </summary>
        /// <param name="obj">Object from which to get the <see cref="CanCloseWindowProperty"/> value.</param>
        /// <returns><see cref="CanCloseWindowProperty"/> value of <paramref name="obj"/>.</returns>
        public static bool GetCanCloseWindow(DependencyObject obj)
        {
            return (bool)obj.GetValue(ButtonBehavior.CanCloseWindowProperty);
        }

        /// <summary>
        /// Sets <paramref name="value"/> as the <see cref="CanCloseWindowProperty" /> value for an object.
        /// </summary>
        /// <param name="obj">Object of which to set the <see cref="CanCloseWindowProperty" /> value.</param>
        /// <param name="value"><see cref="CanCloseWindowProperty" /> value for <paramref name="obj"/>.</param>
        public static void SetCanCloseWindow(DependencyObject obj, bool value)
        {
            obj.SetValue(ButtonBehavior.CanCloseWindowProperty, value);
        }

        #endregion // CanCloseWindow Attached Property Accessors

        /// <summary>
        /// Handles <see cref="CanCloseWindowProperty" /> changes.
        /// </summary>
        /// <param name="d">Source of the change.</param>
        /// <param name="e">Event arguments.</param>
        private static void OnCanCloseWindowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ButtonBase button = d as ButtonBase;
            if (null != button)
            {
                if ((bool)e.NewValue)
                {
                    // Setting true twice subscribes twice, and a second handler finds the window
                    // already closing. Setting false removes one subscription.
                    button.Click += ButtonBehavior.OnCloseButtonClick;
                }
                else
                {
                    button.Click -= ButtonBehavior.OnCloseButtonClick;
                }
            }
        }

        /// <summary>
        /// Handle on close button click to close window.
        /// </summary>
        /// <param name="sender">The object being clicked.</param>
        /// <param name="e">The event data.</param>
        private static void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            DependencyObject obj = (DependencyObject)sender;

            // A button with no Window among its visual parents does nothing on click.
            Window window = UIHelper.FindVisualParent<Window>(obj);

            if (window == null)
            {
                return;
            }

            // The close is queued at Input priority instead of being called directly, so the
            // window is not closed while its own Click event is still being routed.
            obj.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new Action<Window>((w) =>
            {
                w.Close();
            }), window);
        }

        #endregion // CanCloseWindow

        #region CanMinimizeWindow

        /// <summary>
        /// Attached property defining weather the object's window
        /// can be minimized when the object is clicked.
        /// </summary>
        public static readonly DependencyProperty CanMinimizeWindowProperty =
            DependencyProperty.RegisterAttached(
                name: "CanMinimizeWindow",
                propertyType: typeof(Boolean),
                ownerType: typeof(ButtonBehavior),
                defaultMetadata: new FrameworkPropertyMetadata(false, OnCanMinimizeWindowChanged));

        #region CanMinimizeWindow Attached Property Accessors

        /// <summary>
        /// Gets the <see cref="CanMinimizeWindowProperty"/> value of an object.
        /// </summary>
        /// <param name="obj">Object from which to get the <see cref="CanMinimizeWindowProperty"/> value.</param>
        /// <returns><see cref="CanMinimizeWindowProperty"/> value of <paramref name="obj"/>.</returns>
        public static bool GetCanMinimizeWindow(DependencyObject obj)
        {
            return (bool)obj.GetValue(ButtonBehavior.CanMinimizeWindowProperty);
        }

        /// <summary>
        /// Sets <paramref name="value"/> as the <see cref="CanMinimizeWindowProperty" /> value for an object.
        /// </summary>
        /// <param name="obj">Object of which to set the <see cref="CanMinimizeWindowProperty" /> value.</param>
        /// <param name="value"><see cref="CanMinimizeWindowProperty" /> value for <paramref name="obj"/>.</param>
        public static void SetCanMinimizeWindow(DependencyObject obj, bool value)
        {
            obj.SetValue(ButtonBehavior.CanMinimizeWindowProperty, value);
        }

        #endregion // CanMinimizeWindow Attached Property Accessors

        /// <summary>
        /// Handles <see cref="CanMinimizeWindowProperty" /> changes.
        /// </summary>
        /// <param name="d">Source of the change.</param>
        /// <param name="e">Event arguments.</param>
        private static void OnCanMinimizeWindowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ButtonBase button = d as ButtonBase;
            if (null != button)
            {
                if ((bool)e.NewValue)
                {
                    // Setting true twice subscribes twice. Minimizing a second time has no further
                    // effect.
                    button.Click += ButtonBehavior.OnMinimizeButtonClick;
                }
                else
                {
                    button.Click -= ButtonBehavior.OnMinimizeButtonClick;
                }
            }
        }

        /// <summary>
        /// Handles on minimize button click to minimize window.
        /// </summary>
        /// <param name="sender">The object being clicked.</param>
        /// <param name="e">The event data.</param>
        private static void OnMinimizeButtonClick(object sender, RoutedEventArgs e)
        {
            DependencyObject obj = (DependencyObject)sender;

            Window window = UIHelper.FindVisualParent<Window>(obj);

            if (window == null)
            {
                return;
            }

            // Unlike close, this runs synchronously, because changing WindowState does not tear
            // down the element that raised the event.
            window.WindowState = WindowState.Minimized;
        }

        #endregion // CanMinimizeWindow

        #region StartProcess

        /// <summary>
        /// Attached property defining the filename of a proces to start
        /// when the object is clicked.
        /// </summary>
        public static readonly DependencyProperty StartProcessProperty =
            DependencyProperty.RegisterAttached(
                name: "StartProcess",
                propertyType: typeof(string),
                ownerType: typeof(ButtonBehavior),
                defaultMetadata: new PropertyMetadata(OnStartProcessChanged));

        #region StartProcess Attached Property Accessors

        /// <summary>
        /// Gets the <see cref="StartProcessProperty"/> value of an object.
        /// </summary>
        /// <param name="obj">Object from which to get the <see cref="StartProcessProperty"/> value.</param>
        /// <returns><see cref="StartProcessProperty"/> value of <paramref name="obj"/>.</returns>
        public static string GetStartProcess(DependencyObject obj)
        {
            return (string)obj.GetValue(ButtonBehavior.StartProcessProperty);
        }

        /// <summary>
        /// Sets <paramref name="value"/> as the <see cref="StartProcessProperty" /> value for an object.
        /// </summary>
        /// <param name="obj">Object of which to set the <see cref="StartProcessProperty" /> value.</param>
        /// <param name="value"><see cref="StartProcessProperty" /> value for <paramref name="obj"/>.</param>
        public static void SetStartProcess(DependencyObject obj, string value)
        {
            obj.SetValue(ButtonBehavior.StartProcessProperty, value);
        }

        #endregion // StartProcess Attached Property Accessors

        /// <summary>
        /// Attached property defining the arguments on the process
        /// when started.
        /// </summary>
        public static readonly DependencyProperty StartProcessArgumentsProperty =
            DependencyProperty.RegisterAttached(
                name: "StartProcessArguments",
                propertyType: typeof(string),
                ownerType: typeof(ButtonBehavior),
                defaultMetadata: new PropertyMetadata(OnStartProcessArgumentsChanged));

        #region StartProcessArguments Attached Property Accessors

        /// <summary>
        /// Gets the <see cref="StartProcessArgumentsProperty"/> value of an object.
        /// </summary>
        /// <param name="obj">Object from which to get the <see cref="StartProcessArgumentsProperty"/> value.</param>
        /// <returns><see cref="StartProcessArgumentsProperty"/> value of <paramref name="obj"/>.</returns>
        public static string GetStartProcessArguments(DependencyObject obj)
        {
            return (string)obj.GetValue(ButtonBehavior.StartProcessArgumentsProperty);
        }

        /// <summary>
        /// Sets <paramref name="value"/> as the <see cref="StartProcessArgumentsProperty" /> value for an object.
        /// </summary>
        /// <param name="obj">Object of which to set the <see cref="StartProcessArgumentsProperty" /> value.</param>
        /// <param name="value"><see cref="StartProcessArgumentsProperty" /> value for <paramref name="obj"/>.</param>
        public static void SetStartProcessArguments(DependencyObject obj, string value)
        {
            obj.SetValue(ButtonBehavior.StartProcessArgumentsProperty, value);
        }

        #endregion // StartProcessArguments Attached Property Accessors

        /// <summary>
        /// Gets the <see cref="StartProcessBehaviorProperty"/> value of an object.
        /// </summary>
        /// <param name="obj">Object from which to get the <see cref="StartProcessBehaviorProperty"/> value.</param>
        /// <returns><see cref="StartProcessBehaviorProperty"/> value of <paramref name="obj"/>.</returns>
        private static StartProcessBehavior GetStartProcessBehavior(DependencyObject obj)
        {
            return (StartProcessBehavior)obj.GetValue(ButtonBehavior.StartProcessBehaviorProperty);
        }

        /// <summary>
        /// Sets <paramref name="value"/> as the <see cref="StartProcessBehaviorProperty" /> value for an object.
        /// </summary>
        /// <param name="obj">Object of which to set the <see cref="StartProcessBehaviorProperty" /> value.</param>
        /// <param name="value"><see cref="StartProcessBehaviorProperty" /> value for <paramref name="obj"/>.</param>
        private static void SetStartProcessBehavior(DependencyObject obj, StartProcessBehavior value)
        {
            obj.SetValue(ButtonBehavior.StartProcessBehaviorProperty, value);
        }

        /// <summary>
        /// Handles <see cref="StartProcessProperty" /> changes.
        /// </summary>
        /// <param name="d">Source of the change.</param>
        /// <param name="e">Event arguments.</param>
        private static void OnStartProcessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ButtonBase button = d as ButtonBase;
            if (null != button)
            {
                StartProcessBehavior behavior = ButtonBehavior.GetOrCreateStartProcessBehavior(button);

                // Clearing FileName keeps the behavior and its Click handler attached. A click
                // then calls Process.Start with a null name, which throws, and the exception is
                // caught and traced.
                behavior.FileName = e.NewValue as string;
            }
        }

        /// <summary>
        /// Handles <see cref="StartProcessArgumentsProperty" /> changes.
        /// </summary>
        /// <param name="d">Source of the change.</param>
        /// <param name="e">Event arguments.</param>
        private static void OnStartProcessArgumentsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ButtonBase button = d as ButtonBase;
            if (null != button)
            {
                // Setting only the arguments still creates the behavior and hooks Click, even
                // while FileName is null.
                StartProcessBehavior behavior = ButtonBehavior.GetOrCreateStartProcessBehavior(button);

                behavior.Arguments = e.NewValue as string;
            }
        }

        /// <summary>
        /// Gets the or create start process behavior.
        /// </summary>
        /// <param name="button">The button.</param>
        private static StartProcessBehavior GetOrCreateStartProcessBehavior(ButtonBase button)
        {
            StartProcessBehavior behavior = ButtonBehavior.GetStartProcessBehavior(button);

            if (null == behavior)
            {
                // The behavior is created once per button and shared by the FileName and Arguments
                // properties. Its Click handler is never removed.
                behavior = new StartProcessBehavior(button);

                ButtonBehavior.SetStartProcessBehavior(button, behavior);
            }

            return (behavior);
        }

        /// <summary>
        /// Defines behavior for an object that begins a process when
        /// clicked.
        /// </summary>
        /// <remarks>
        /// This class uses a <see cref="System.WeakReference"/> to hold the actual object
        /// using this behavior.
        /// </remarks>
        internal sealed class StartProcessBehavior
        {
            #region Members

            /// <summary>
            /// Provides a weak reference to the object using this behavior.
            /// </summary>
            private WeakReference _target;

            #endregion // Members

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="StartProcessBehavior"/> class.
            /// </summary>
            /// <param name="button">The button.</param>
            public StartProcessBehavior(ButtonBase button)
            {
                if (null == button)
                {
                    throw new ArgumentNullException("button");
                }

                this._target = new WeakReference(button);

                // The button holds the behavior through its Click handler and its attached
                // property, and the weak reference keeps the behavior from holding the button in
                // return.
                button.Click += new RoutedEventHandler(Button_Click);
            }

            #endregion // Constructors

            #region Public Properties

            /// <summary>
            /// Gets the filename of the process to start when the
            /// button is clicked.
            /// </summary>
            /// <value>
            /// The filename of the process.
            /// </value>
            public string FileName { get; set; }

            /// <summary>
            /// Gets or sets the arguments on the process when
            /// started.
            /// </summary>
            /// <value>
            /// The process arguments.
            /// </value>
            public string Arguments { get; set; }

            /// <summary>
            /// Gets the target object on wich this behavior
            /// is defined.
            /// </summary>
            /// <value>
            /// The target <see cref="ButtonBase"/>.
            /// </value>
            public ButtonBase TargetObject
            {
                get
                {
                    return (this._target.Target as ButtonBase);
                }
            }

            #endregion // Public Properties

            #region Private Methods

            /// <summary>
            /// Handles <see cref="ButtonBase.Click"/> events.
            /// </summary>
            /// <param name="sender">The object the raised the event.</param>
            /// <param name="e">The event data.</param>
            private void Button_Click(object sender, RoutedEventArgs e)
            {
                try
                {
                    // An empty argument string is treated the same as none, so the single-argument
                    // overload is used.
                    if (String.IsNullOrEmpty(this.Arguments))
                    {
                        Process.Start(this.FileName);
                    }
                    else
                    {
                        Process.Start(this.FileName, this.Arguments);
                    }
                }
                catch (Exception ex)
                {
                    // Any start failure, such as a missing file or a null name, is only traced, so
                    // the click fails silently in the UI.
                    Trace.WriteLine(ex.ToString());
                }
            }

            #endregion // Private Methods
        }

        /// <summary>
        /// Readonly dependency for the <see cref="StartProcessBehavior"/> attached behavior.
        /// </summary>
        private static readonly DependencyProperty StartProcessBehaviorProperty =
            DependencyProperty.RegisterAttached(
                name: "StartProcessBehavior",
                propertyType: typeof(StartProcessBehavior),
                ownerType: typeof(ButtonBehavior),
                defaultMetadata: new PropertyMetadata());

        #endregion // StartProcess
    }
}
