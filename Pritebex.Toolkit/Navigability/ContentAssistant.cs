namespace Pritebex.Toolkit.Navigability
{
    using System.Collections.Generic;
    using System.Windows;

    /// <summary>
    /// Navigation Content property assistant. Associates NavigationJournal property with any UIElement. 
    /// </summary>
    internal static class ContentAssistant
    {
        /// <summary>
        /// NavigationJournal attached property definition.
        /// </summary>
        public static readonly DependencyProperty NavigationJournalProperty =
                DependencyProperty.RegisterAttached(
                "NavigationJournal",
                typeof(IRequestNavigationJournal),
                typeof(ContentAssistant),
                new PropertyMetadata(null));

        /// <summary>
        /// RequestHandler attached property definition.
        /// </summary>
        public static readonly DependencyProperty RequestHandlerProperty =
                DependencyProperty.RegisterAttached(
                "RequestHandler",
                typeof(IRequestHandler),
                typeof(ContentAssistant),
                new PropertyMetadata(null));

        /// <summary>
        /// ContentRequestHandlers attached property definition.
        /// </summary>
        public static readonly DependencyProperty ContentRequestHandlersProperty =
                DependencyProperty.RegisterAttached(
                "ContentRequestHandlers",
                typeof(IDictionary<string, IRequestHandler>),
                typeof(ContentAssistant),
                new PropertyMetadata(null));

        /// <summary>
        /// This field holds one process-wide context shared by all threads and windows, so only one
        /// internal view-creation scope can be active at a time. Starting a new one replaces the
        /// previous context.
        /// </summary>
        private static IDictionary<string, IRequestHandler> _viewCreationContext;

        /// <summary>
        /// Gets the NavigationJournal attached property.
        /// </summary>
        /// <param name="obj">The source.</param>
        /// <returns>The NavigationJournal property value.</returns>
        public static IRequestNavigationJournal GetNavigationJournal(DependencyObject obj)
        {
            return (IRequestNavigationJournal)obj.GetValue(NavigationJournalProperty);
        }

        /// <summary>
        /// Sets the NavigationJournal attached property.
        /// </summary>
        /// <param name="obj">The source.</param>
        /// <param name="value">The property value.</param>
        public static void SetNavigationJournal(DependencyObject obj, IRequestNavigationJournal value)
        {
            obj.SetValue(NavigationJournalProperty, value);
        }

        /// <summary>
        /// Gets the RequestHandler attached property.
        /// </summary>
        /// <param name="obj">The source.</param>
        /// <returns>The RequestHandler property value.</returns>
        public static IRequestHandler GetRequestHandler(DependencyObject obj)
        {
            return (IRequestHandler)obj.GetValue(RequestHandlerProperty);
        }

        /// <summary>
        /// Sets the RequestHandler attached property.
        /// </summary>
        /// <param name="obj">The source.</param>
        /// <param name="value">The property value.</param>
        public static void SetRequestHandler(DependencyObject obj, IRequestHandler value)
        {
            obj.SetValue(RequestHandlerProperty, value);
        }

        /// <summary>
        /// Gets the ContentRequestHandlers attached property.
        /// </summary>
        /// <param name="obj">The source.</param>
        /// <returns>The ContentRequestHandlers property value.</returns>
        public static IDictionary<string, IRequestHandler> GetContentRequestHandlers(DependencyObject obj)
        {
            return (IDictionary<string, IRequestHandler>)obj.GetValue(ContentRequestHandlersProperty);
        }

        /// <summary>
        /// Sets the ContentRequestHandlers attached property.
        /// </summary>
        /// <param name="obj">The source.</param>
        /// <param name="value">The property value.</param>
        public static void SetContentRequestHandlers(DependencyObject obj, IDictionary<string, IRequestHandler> value)
        {
            obj.SetValue(ContentRequestHandlersProperty, value);
        }

        /// <summary>
        /// The method is part of internal API and shouldn't be called by the WPF Toolkit components and users.
        /// It returns internally created dictionary for view injection context, if any.
        /// </summary>
        /// <returns>Internally created dictionary or null if none.</returns>
        public static IDictionary<string, IRequestHandler> GetInternalViewCreationContext()
        {
            return _viewCreationContext;
        }

        /// <summary>
        /// The method is part of internal API and shouldn't be called by the WPF Toolkit components and users.
        /// The method creates dictionary for view injection context.
        /// </summary>
        /// <returns>Internally created dictionary.</returns>
        public static IDictionary<string, IRequestHandler> BeginInternalViewCreation()
        {
            // Each call discards any context that is already active. A nested Begin therefore
            // hides the outer dictionary until the matching End runs.
            _viewCreationContext = new Dictionary<string, IRequestHandler>();
            return _viewCreationContext;
        }

        /// <summary>
        /// The method is part of internal API and shouldn't be called by the WPF Toolkit components and users.
        /// The method resets the dictionary.
        /// </summary>
        /// <param name="viewCreationContext">View injection context.</param>
        public static void EndInternalViewCreation(IDictionary<string, IRequestHandler> viewCreationContext)
        {
            // The context is cleared only when the caller passes back the dictionary that is
            // current, so an End for a context that was already replaced does nothing.
            if (_viewCreationContext == viewCreationContext)
            {
                _viewCreationContext = null;
            }
        }
    }
}
