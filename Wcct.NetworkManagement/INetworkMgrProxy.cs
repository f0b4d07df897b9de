/*
 * Contract for the network manager link: availability and its change event, three ways to send a
 * command, and the live adapter list.
 */
using System;
using System.Collections.ObjectModel;



namespace Wcct.NetworkManagement
{
    public interface INetworkMgrProxy
    {
        bool IsAvailable { get; }
        event EventHandler IsAvailbleChanged;
        void SendCommand(string requestType, string data);
        void SendCommand<T>(string requestType, T data);
        void SendCommand(string requestType);

        ObservableCollection<Adapter> NetworkList { get; }


    }
}
