using System;
using System.ComponentModel;
using System.Windows;
using Pritebex.Toolkit.Navigability;


namespace Pritebex.Toolkit.Behaviors
{
    /// <summary>
    /// Provides attached dependency properties for navigation purpose.
    /// </summary>
    public static class NavigationBehavior
    {
        #region NavigateWhenLoaded Property
        /// <summary>
        /// The NavigateWhenLoaded dependency property id.
        /// </summary>
        public static readonly DependencyProperty NavigateWhenLoadedProperty =
            DependencyProperty.RegisterAttached("NavigateWhenLoaded", typeof(Uri), typeof(NavigationBehavior), new PropertyMetadata(null, OnNavigateWhenLoadedChanged));

        /// <summary>
        /// Returns the value of the NavigateWhenLoaded dependency property.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> the dependency property is requested from.</param>
        [TypeConverter(typeof(System.UriTypeConverter))]
        public static Uri GetNavigateWhenLoaded(DependencyObject obj)
        {
            return (Uri)obj.GetValue(NavigateWhenLoadedProperty);
        }

        /// <summary>
        /// Sets the value of the NavigateWhenLoaded dependency property.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> to set the dependency property to.</param>
        /// <param name="value">The new dependency property value.</param>
        public static void SetNavigateWhenLoaded(DependencyObject obj, Uri value)
        {
            obj.SetValue(NavigateWhenLoadedProperty, value);
        }

        /// <summary>
        /// Invoked when the value of the NavigateWhenLoaded dependency property changed.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> the dependency property is attached to.</param>
        /// <param name="e">The event data.</param>
        private static void OnNavigateWhenLoadedChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // In the designer no handlers are attached and no navigation runs.
            if (DesignerProperties.GetIsInDesignMode(obj)) {
                return;
            }
            var element = obj as FrameworkElement;
            if (element != null) {
                // detach
                if (e.OldValue != null) {
                    element.Loaded -= FrameworkElement_Loaded;
                }
                // attach
                if (e.NewValue != null) {
                    // Loaded can fire more than once, for example when the element is reattached,
                    // so this navigation may repeat; unlike Initialized, the handler stays
                    // attached.
                    element.Loaded += FrameworkElement_Loaded;
                }
            }
        }

        /// <summary>
        /// Invoked when the <see cref="FrameworkElement"/> the dependency property is attached to is loaded.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private static void FrameworkElement_Loaded(object sender, RoutedEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var navigator = ServiceLocator.GetInstance<INavigationService>();
            // The URI is read when the event fires, so it is the current value and not the one set
            // when the handler was attached.
            var url = GetNavigateWhenLoaded(element);
            navigator.SendOrPostNavigate(url);
        } 
        #endregion NavigateWhenLoaded Property

        #region NavigateWhenInitialized Property
        /// <summary>
        /// The NavigateWhenInitialized dependency property id.
        /// </summary>
        public static readonly DependencyProperty NavigateWhenInitializedProperty =
            DependencyProperty.RegisterAttached("NavigateWhenInitialized", typeof(String), typeof(NavigationBehavior), new PropertyMetadata(null, OnNavigateWhenInitializedChanged));

        /// <summary>
        /// Returns the value of the NavigateWhenInitialized dependency property.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> the dependency property is requested from.</param>
        public static String GetNavigateWhenInitialized(DependencyObject obj)
        {
            return (String)obj.GetValue(NavigateWhenInitializedProperty);
        }

        /// <summary>
        /// Sets the value of the NavigateWhenInitialized dependency property.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> to set the dependency property to.</param>
        /// <param name="value">The new dependency property value.</param>
        public static void SetNavigateWhenInitialized(DependencyObject obj, String value)
        {
            obj.SetValue(NavigateWhenInitializedProperty, value);
        }

        /// <summary>
        /// Invoked when the value of the NavigateWhenInitialized dependency property changed.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> the dependency property is attached to.</param>
        /// <param name="e">The event data.</param>
        private static void OnNavigateWhenInitializedChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(obj)) {
                return;
            }
            var element = obj as FrameworkElement;
            if (element != null) {
                // detach
                if (e.OldValue != null) {
                    element.Initialized -= FrameworkElement_Initialized;
                }
                // attach
                if (e.NewValue != null) {
                    element.Initialized += FrameworkElement_Initialized;
                }
            }
        }

        /// <summary>
        /// Invoked when the <see cref="FrameworkElement"/> the dependency property is attached to is initialized.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private static void FrameworkElement_Initialized(object sender, EventArgs e)
        {
            var element = (FrameworkElement)sender;
            // Removed before navigating so that this element triggers the navigation only once.
            element.Initialized -= FrameworkElement_Initialized; // navigate only once

            var navigator = ServiceLocator.GetInstance<INavigationService>();
            var url = GetNavigateWhenInitialized(element);
            navigator.SendOrPostNavigate(url);
        } 
        #endregion NavigateWhenInitialized Property

        #region NavigateWhenAvailable Property
        /// <summary>
        /// The NavigateWhenAvailable dependency property id.
        /// </summary>
        public static readonly DependencyProperty NavigateWhenAvailableProperty =
            DependencyProperty.RegisterAttached("NavigateWhenAvailable", typeof(String), typeof(NavigationBehavior), new PropertyMetadata(null, OnNavigateWhenAvailableChanged));

        /// <summary>
        /// Returns the value of the NavigateWhenAvailable dependency property.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> the dependency property is requested from.</param>
        public static String GetNavigateWhenAvailable(DependencyObject obj)
        {
            return (String)obj.GetValue(NavigateWhenAvailableProperty);
        }

        /// <summary>
        /// Sets the value of the NavigateWhenAvailable dependency property.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> to set the dependency property to.</param>
        /// <param name="value">The new dependency property value.</param>
        public static void SetNavigateWhenAvailable(DependencyObject obj, String value)
        {
            obj.SetValue(NavigateWhenAvailableProperty, value);
        }

        /// <summary>
        /// Invoked when the value of the NavigateWhenAvailable dependency property changed.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> the dependency property is attached to.</param>
        /// <param name="e">The event data.</param>
        private static void OnNavigateWhenAvailableChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(obj)) {
                return;
            }
            var element = obj as FrameworkElement;
            if (element != null) {
                // Navigates as soon as the property is set to a non-empty value; setting it to
                // null or empty does nothing and nothing is left attached.
                var url = (String)e.NewValue;
                if (!String.IsNullOrEmpty(url)) {
                    // The navigation service is resolved on every use, so it must already be
                    // registered when the property is set.
                    var navigator = ServiceLocator.GetInstance<INavigationService>();
                    navigator.SendOrPostNavigate(url);
                }
            }
        }
        #endregion NavigateWhenAvailable Property

        #region RequestHandlerId Property
        /// <summary>
        /// The RequestHandlerId dependency property id.
        /// </summary>
        public static readonly DependencyProperty RequestHandlerIdProperty =
            DependencyProperty.RegisterAttached("RequestHandlerId", typeof(String), typeof(NavigationBehavior), new PropertyMetadata(null, OnRequestHandlerIdChanged));

        /// <summary>
        /// Returns the value of the RequestHandlerId dependency property.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> the dependency property is requested from.</param>
        public static String GetRequestHandlerId(DependencyObject obj)
        {
            return (String)obj.GetValue(RequestHandlerIdProperty);
        }

        /// <summary>
        /// Sets the value of the RequestHandlerId dependency property.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> to set the dependency property to.</param>
        /// <param name="value">The new dependency property value.</param>
        public static void SetRequestHandlerId(DependencyObject obj, String value)
        {
            obj.SetValue(RequestHandlerIdProperty, value);
        }

        /// <summary>
        /// Invoked when the value of the RequestHandlerId dependency property changed: registers the
        /// element's request handler under the new id.
        /// </summary>
        /// <param name="obj"><see cref="DependencyObject"/> the dependency property is attached to.</param>
        /// <param name="e">The event data.</param>
        private static void OnRequestHandlerIdChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(obj)) {
                return;
            }
            var element = obj as FrameworkElement;
            if (element != null) {
                var handler = element.GetOrCreateRequestHandler();
                ContentAssistant.SetRequestHandler(element, handler);

                var newId = (String)e.NewValue;
                // While a view is being built, its handlers are collected for the view, which
                // registers them when it is shown.
                var viewCreationContext = ContentAssistant.GetInternalViewCreationContext();
                if (viewCreationContext != null) {
                    if (newId != null) {
                        viewCreationContext[newId] = handler;
                    }
                    return;
                }

                var connector = ServiceLocator.GetInstance<INavigationService>();
                if (e.OldValue != null) {
                    connector.RemoveRequestHandler((String)e.OldValue);
                }
                if (newId != null) {
                    connector.AddRequestHandler(newId, handler);
                }
            }
        }
        #endregion RequestHandlerId Property
    }
}
