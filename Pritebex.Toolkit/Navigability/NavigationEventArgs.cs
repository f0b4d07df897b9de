using System;

namespace Pritebex.Toolkit.Navigability
{
    /// <summary>
    /// Holds the context of a navigation request.
    /// </summary>
    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(NavigationContext context)
        {
            Context = context;
        }

        public NavigationContext Context { get; private set; }
    }
}
