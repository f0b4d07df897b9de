/*
 * Tracks whether any wired Ethernet-family interface is up and raises IsConnectedChanged only when
 * that flag flips. The base class runs OnNetworkListManagerInitialized on its worker thread. There
 * the flag is computed once and a sink is registered, so each connectivity change posts a fresh
 * scan to the captured synchronization context.
 */
using System;
using System.Net.NetworkInformation;
using NETWORKLIST;

namespace Pritebex.Net
{
    public sealed class LanConnectivityObserver : NetworkConnectivityObserver
    {
        private bool _isConnected;

        private event EventHandler _isConnectedChanged;

        public event EventHandler IsConnectedChanged
        {
            add { _isConnectedChanged += value; }
            remove { _isConnectedChanged -= value; }
        }

        public LanConnectivityObserver()
        {
        }

        protected override void OnNetworkListManagerInitialized()
        {
            // The base constructor waits for this hook, so no handler can be attached yet. A first
            // change from false to true therefore notifies no one.
            UpdateIsConnected();
            NetworkEventsSink.Advise(_networkListManager, new NetworkEventsSink(null, null, OnNetworkManagerNetworkConnectivityChanged));
        }

        /// <summary>
        /// Gets whether a lan is connected.
        /// </summary>
        public bool IsConnected
        {
            get { return _isConnected; }
            private set
            {
                // Equal values are ignored, so repeated scans with the same result raise no event.
                if (_isConnected != value)
                {
                    _isConnected = value;
                    RaiseIsConnectedChanged();
                }
            }
        }

        private void RaiseIsConnectedChanged()
        {
            if (_isConnectedChanged != null)
                _isConnectedChanged(this, EventArgs.Empty);
        }

        private void UpdateIsConnected()
        {
            // The first Ethernet-type interface found up sets true and stops the scan. Wireless
            // and other types are skipped. With no match, or no interfaces, the result is false.
            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                switch (networkInterface.NetworkInterfaceType)
                {
                    case NetworkInterfaceType.Ethernet:
                    case NetworkInterfaceType.Ethernet3Megabit:
                    case NetworkInterfaceType.GigabitEthernet:
                    case NetworkInterfaceType.FastEthernetFx:
                    case NetworkInterfaceType.FastEthernetT:
                        if (networkInterface.OperationalStatus == OperationalStatus.Up)
                        {
                            IsConnected = true;
                            return;
                        }
                        break;
                }
            }
            IsConnected = false;
        }

        private void OnNetworkManagerNetworkConnectivityChanged(Guid networkId, NLM_CONNECTIVITY newConnectivity)
        {
            // The event's network id and connectivity are unused. The scan and any event run
            // through the captured context, not on the callback thread.
            _synchronizationContext.Post(s =>
            {
                UpdateIsConnected();
            }, null);
        }
    }
}
