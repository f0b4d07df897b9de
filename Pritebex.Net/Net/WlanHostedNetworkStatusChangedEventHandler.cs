/*
 * Handler delegate and event data for hosted network status changes. The data carries the newly
 * queried status and says whether a state or peer-list change prompted it. Only code in this
 * assembly can construct it.
 */
using System;
namespace Pritebex.Net
{
    public delegate void WlanHostedNetworkStatusChangedEventHandler(object sender, WlanHostedNetworkStatusChangedEventArgs e);

    public class WlanHostedNetworkStatusChangedEventArgs : EventArgs
    {
        internal WlanHostedNetworkStatusChangedEventArgs(WlanHostedNetworkStatus status, WlanHostedNetworkStatusChangedProperty property)
        {
            Status = status;
            Property = property;
        }

        public WlanHostedNetworkStatus Status { get; private set; }

        public WlanHostedNetworkStatusChangedProperty Property { get; private set; }
    }
}
