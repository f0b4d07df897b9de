/*
 * Controls the system's wireless hosted network through a WlanClient subscribed to hosted-network
 * notifications. State and peer notifications re-query the status, store it, and post
 * StatusChanged to the SynchronizationContext captured at construction. The same posted callback
 * hands the peer list to a resolver, which exposes Peers with IP addresses and host names. Start
 * and Stop try the normal call first and fall back to the forced variant for most failures.
 * Construct this on a thread that has a SynchronizationContext.
 */
using System;
using System.Threading;
using Pritebex.Toolkit.Win32;
using System.Diagnostics.CodeAnalysis;

namespace Pritebex.Net
{
    public sealed class WlanHostedNetwork : IDisposable
    {
        public WlanHostedNetwork()
        {
            _synchronizationContext = SynchronizationContext.Current;
            _client = new WlanClient(WlanNotificationSource.Hnwk);
            _peersResolver = new WlanHostedNetworkPeersResolver();
            _client.Notification += OnWlanClientNotification;
            Initialize();
        }

        private void OnWlanClientNotification(object sender, WlanNotificationEventArgs e)
        {
            // The client was created for this source, and notifications from any other source are
            // ignored.
            if (e.Source != WlanNotificationSource.Hnwk)
            {
                return;
            }

            switch ((WlanHostedNetworkNotificationCode)e.Code)
            {
                case WlanHostedNetworkNotificationCode.StateChange:
                    UpdateStatus( WlanHostedNetworkStatusChangedProperty.State);
                    break;
                case WlanHostedNetworkNotificationCode.PeerStateChange:
                    UpdateStatus(WlanHostedNetworkStatusChangedProperty.PeerList);
                    break;
                // Radio changes are received but trigger no status query.
                case WlanHostedNetworkNotificationCode.RadioStateChange:
                    break;
                default:
                    break;
            }
        }

        public WlanHostedNetworkStatus Status
        {
            get { return _status; }
          private set
            {
                if (_status != value)
                {
                   _status = value;
                }

            }
        }

        public WlanHostedNetworkPeerCollection Peers
        {
            get { return _peersResolver.Peers; }
        }

        public WlanHostedNetworkConnectionSettings ConnectionSettings
        {
            get
            {
                // Each read queries the client; nothing is cached here.
                return _client.QueryHostedNetworkConnectionSettings();
            }
            set
            {
                _client.SetHostedNetworkConnetionSettings(value);
            }
        }

        public WlanHostedNetworkSecondaryKey SecondaryKey
        {
            get
            {
                return _client.QueryHostedNetworkSecondaryKey();
            }
            set
            {
                _client.SetHostedNetworkSecondaryKey(value);
            }
        }

        public event WlanHostedNetworkStatusChangedEventHandler StatusChanged;

        private void RaiseStatusChanged(WlanHostedNetworkStatus status, WlanHostedNetworkStatusChangedProperty statusProperty)
        {
            // The peer update reads the _status field when the callback runs. That is the most
            // recently stored status, which can be newer than the status carried by this event.
            _synchronizationContext.Post((s) =>
            {
                var statusChanged = StatusChanged;

                if (statusChanged != null)
                {
                    statusChanged(this, new WlanHostedNetworkStatusChangedEventArgs(status, statusProperty));
                }

                _peersResolver.Update(_status.PeerList);
            }, null);
        }

        public void Start()
        {
            try
            {
                _client.StartHostedNetwork();
            }
            catch (WlanHostedNetworkException ex)
            {
                // Invalid handle and invalid parameter are rethrown unchanged. Any other
                // hosted-network failure is retried with a forced start, whose own exceptions
                // propagate.
                if (ex.NativeErrorCode != ERROR_INVALID_HANDLE &&
                    ex.NativeErrorCode != ERROR_INVALID_PARAMETER)
                {
                    _client.ForceStartHostedNetwork();
                }
                else
                {
                    throw;
                }
            }
        }

        public void Start(string name, string key, uint maxNumberOfPeers)
        {
            // Settings and key are written before starting so the network comes up with them. If
            // either call throws, Start is not reached.
            _client.SetHostedNetworkConnetionSettings(name, maxNumberOfPeers);
            _client.SetHostedNetworkSecondaryKey(key, false, true);
            Start();
        }

        public void Stop()
        {
            try
            {
                // A successful stop is still followed by a forced stop. A failure of that forced
                // stop is only logged as a warning.
                _client.StopHostedNetwork();

                try
                {
                    _client.ForceStopHostedNetwork();
                }
                catch (WlanException ex)
                {
                    Tracing.Warn("Failed to force stop hosted network: {0}", ex);
                }
            }
            catch (WlanException ex)
            {
                // If the normal stop fails, a forced stop is tried. The exception is rethrown
                // instead only when the handle was invalid.
                if (ex.NativeErrorCode != ERROR_INVALID_HANDLE)
                {
                    _client.ForceStopHostedNetwork();
                }
                else
                {
                    throw;
                }
            }
        }

        public void ForceStop()
        {
            _client.ForceStopHostedNetwork();
        }

        private void Initialize()
        {
            try
            {
                // A settings failure is only logged, and the status is still queried afterwards.
                _client.InitializeHostedNetworkSettings();
            }
            catch (WlanException ex)
            {
                Tracing.Error("Failed to initialize hosted network settings: {0}", ex);
            }

            UpdateStatus(WlanHostedNetworkStatusChangedProperty.State);
        }

        /// <summary>
        /// If the query fails, Status keeps its previous value and no event is raised.
        /// </summary>
        private void UpdateStatus(WlanHostedNetworkStatusChangedProperty statusProperty)
        {
            try
            {
                var status = _client.QueryHostedNetworkStatus();
                Status = status;
                RaiseStatusChanged(status, statusProperty);
            }
            catch (WlanException ex)
            {
                Tracing.Error("Failed to query hosted network status: {0}", ex);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                StatusChanged = null;
                _client.Notification -= OnWlanClientNotification;
                _client.Dispose();
                _peersResolver.Dispose();
            }
        }

        private const uint ERROR_INVALID_HANDLE = 6;
        private const uint ERROR_INVALID_PARAMETER = 87;

        private readonly WlanClient _client;
        private readonly WlanHostedNetworkPeersResolver _peersResolver;
        private readonly SynchronizationContext _synchronizationContext;
        private WlanHostedNetworkStatus _status;
    }
}
