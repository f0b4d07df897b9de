/*
 * Read-only view of a wireless adapter: its Guid, description, connection state and the software
 * and hardware state of each radio. Property changes are reported through INotifyPropertyChanged.
 */
using System;
using System.ComponentModel;

namespace Pritebex.Net
{
    public enum WlanAdapterState
    {
        NotReady,
        Connected,
        AdHocNetworkFormed,
        Disconnecting,
        Disconnected,
        Associating,
        Discovering,
        Authenticating,
    }

    public interface IWlanAdapter : INotifyPropertyChanged
    {
        Guid Id { get; }
        String Description { get; }
        WlanAdapterState State { get; }
        WlanPhyRadioState[] RadioStates { get; }
    }
}
