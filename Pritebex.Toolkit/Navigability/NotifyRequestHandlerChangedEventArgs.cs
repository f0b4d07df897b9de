using System;

namespace Pritebex.Toolkit.Navigability
{
    /// <summary>
    /// Tells which request handler id was added or removed.
    /// </summary>
    public class NotifyRequestHandlerChangedEventArgs : EventArgs
    {
        public NotifyRequestHandlerChangedEventArgs(NotifyRequestHandlerChangedAction action, string id)
        {
            Action = action;
            Id = id;
        }

        public NotifyRequestHandlerChangedAction Action { get; private set; }

        public string Id { get; private set; }
    }
}
