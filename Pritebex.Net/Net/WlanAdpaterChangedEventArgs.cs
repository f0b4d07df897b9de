/*
 * Event data and handler delegate for a wireless adapter being added or removed, identified by its
 * Guid. Action and AdapterId are set once in the constructor.
 */
using System;
using Pritebex.Toolkit;
using Pritebex.Toolkit.Win32;
using Pritebex.Toolkit.Logging;
using System.Diagnostics.CodeAnalysis;

namespace Pritebex.Net
{
    public delegate void WlanAdpaterChangedEventHandler(object sender, WlanAdpaterChangedEventArgs e);

    public enum AdpaterChangedAction
    {
        Add,
        Remove
    }

    public sealed class WlanAdpaterChangedEventArgs : EventArgs
    {
        public WlanAdpaterChangedEventArgs(AdpaterChangedAction action, Guid adapterId)
        {
            Action = action;
            AdapterId = adapterId;
        }

        public AdpaterChangedAction Action { get; private set; }

        public Guid AdapterId { get; private set; }
    }
}
