/*
 * Implements INetworkMgrProxy for view model tests without any channel. Every SendCommand overload
 * records only its request type in Sent. The test sets IsAvailable directly, or through
 * RaiseIsAvailbleChanged, which sets it before firing IsAvailbleChanged so handlers read the new
 * value. NetworkList starts empty and the test fills it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Wcct.NetworkManagement;

namespace Wcct.Tests.NetworkManagement
{
    /// <summary>Records the commands sent; its availability is set by the test.</summary>
    internal sealed class FakeNetworkMgrProxy : INetworkMgrProxy
    {
        public readonly List<string> Sent = new List<string>();

        public FakeNetworkMgrProxy()
        {
            NetworkList = new ObservableCollection<Adapter>();
        }

        public bool IsAvailable { get; set; }

        public event EventHandler IsAvailbleChanged;

        public void RaiseIsAvailbleChanged(bool isAvailable)
        {
            IsAvailable = isAvailable;
            // Copied to a local so a handler removed between the check and the call is not
            // invoked.
            var handler = IsAvailbleChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public void SendCommand(string requestType, string data) { Sent.Add(requestType); }

        /// <summary>
        /// The data argument is dropped, because tests compare only request types.
        /// </summary>
        public void SendCommand<T>(string requestType, T data) { Sent.Add(requestType); }

        public void SendCommand(string requestType) { Sent.Add(requestType); }

        public ObservableCollection<Adapter> NetworkList { get; private set; }
    }
}
