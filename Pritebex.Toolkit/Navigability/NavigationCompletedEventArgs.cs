using System;

namespace Pritebex.Toolkit.Navigability
{
    /// <summary>
    /// Holds the result of a completed navigation request.
    /// </summary>
    public class NavigationCompletedEventArgs : EventArgs
    {
        public NavigationCompletedEventArgs(NavigationResult result)
        {
            Result = result;
        }

        public NavigationResult Result { get; private set; }
    }
}
