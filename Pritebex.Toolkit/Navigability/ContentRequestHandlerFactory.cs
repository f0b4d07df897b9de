namespace Pritebex.Toolkit.Navigability
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Factory for creating IRequestHandler instances.
    /// </summary>
    internal static class ContentRequestHandlerFactory
    {
        /// <summary>
        /// Gets the request handler if is defined otherwise
        /// creates a new request handler based on the control type.
        /// </summary>
        /// <param name="control">The control instance.</param>
        /// <returns>The request handler.</returns>
        public static IRequestHandler GetOrCreateRequestHandler(this FrameworkElement control)
        {
            // A handler attached through ContentAssistant takes precedence over the one inferred
            // from the control type.
            IRequestHandler handler = ContentAssistant.GetRequestHandler(control);

            if (handler != null)
            {
                return handler;
            }

            return control.CreateRequestHandler();
        }

        /// <summary>
        /// Creates a new request handler based on the control type.
        /// </summary>
        /// <param name="control">The control instance.</param>
        /// <returns>The request handler.</returns>
        public static IRequestHandler CreateRequestHandler(this FrameworkElement control)
        {
            // ItemsControl is checked before ContentControl, so that rule decides any control that
            // would match both.
            ItemsControl itemsControl = control as ItemsControl;
            if (itemsControl != null)
            {
                return new ItemsControlRequestHandler(itemsControl);
            }

            ContentControl contentControl = control as ContentControl;
            if (contentControl != null)
            {
                return new ContentControlRequestHandler(contentControl);
            }

            // Controls that are neither kind get no handler, so callers must handle a null result.
            return null;
        }
    }
}
