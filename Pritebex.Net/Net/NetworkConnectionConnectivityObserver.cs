/*
 * Tracks whether any network connection, or only the connections on one adapter, reaches the
 * internet, using the Windows Network List Manager COM API on a dedicated STA thread. The
 * constructor starts that thread and waits until the thread has created the manager, registered
 * event callbacks and taken a first reading; the thread then runs a dispatcher loop. Each network
 * event queues work onto that dispatcher, so every COM query runs on the worker. Results reach
 * subscribers by posting to the context captured at construction, where
 * IsConnectedToInternetChanged fires only on a real change. Dispose stops the loop.
 */
namespace Pritebex.Net
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Threading;
    using NETWORKLIST;

    public sealed class NetworkConnectionConnectivityObserver : IDisposable
    {
        /// <summary>
        /// Receives both events and the IsConnectedToInternet update, so handlers run here and not
        /// on the worker.
        /// </summary>
        private readonly SynchronizationContext _synchronizationContext;
        /// <summary>
        /// Dispose sets this to null, which also makes any later Dispose call do nothing.
        /// </summary>
        private Thread _worker;

        private NetworkListManager _networkListManager;
        private SynchronizationContext _networkListManagerContext;

        /// <summary>
        /// Written only through the property setter: on the captured context, or by Dispose on the
        /// calling thread.
        /// </summary>
        private bool _isConnectedToInternet;

        private EventHandler _connectivityChanged;
        private EventHandler _isConnectedToInternetChanged;

        /// <summary>
        /// Guid.Empty means no adapter filter, so connections on every adapter count.
        /// </summary>
        public NetworkConnectionConnectivityObserver() : this(Guid.Empty)
        {
        }

        /// <summary>
        /// Blocks until the worker signals started, so the manager exists and the first reading is
        /// done before the constructor returns.
        /// </summary>
        public NetworkConnectionConnectivityObserver(Guid adapterId)
        {
            // A thread without a context gets the default one, which posts to the thread pool.
            _synchronizationContext = SynchronizationContext.Current ?? new SynchronizationContext();

            AdapterId = adapterId;

            _worker = new Thread(this.OnNetworkListManager);
            // STA, with Dispatcher.Run as its message loop, so the COM object created on this
            // thread lives in a pumped single-threaded apartment.
            _worker.SetApartmentState(ApartmentState.STA);
            // Background, so a worker left running does not keep the process alive.
            _worker.IsBackground = true;
            using (var started = new ManualResetEvent(false))
            {
                _worker.Start(started);
                started.WaitOne();
            }
        }

        public Guid AdapterId
        {
            get;
            private set;
        }

        public bool IsConnectedToInternet
        {
            get
            {
                return _isConnectedToInternet;
            }
            // Raises only when the value actually changes, so repeated identical readings stay
            // silent.
            private set
            {
                if (_isConnectedToInternet != value)
                {
                    _isConnectedToInternet = value;
                    RaiseIsConnectedToInternetChanged();
                }
            }
        }

        public event EventHandler IsConnectedToInternetChanged
        {
            add { _isConnectedToInternetChanged += value; }
            remove { _isConnectedToInternetChanged -= value; }
        }

        public event EventHandler ConnectivityChanged
        {
            add { _connectivityChanged += value; }
            remove { _connectivityChanged -= value; }
        }

        private void RaiseIsConnectedToInternetChanged()
        {
            EventHandler handler = _isConnectedToInternetChanged;
            handler?.Invoke(this, EventArgs.Empty);
        }

        private void RaiseConnectivityChanged()
        {
            EventHandler handler = _connectivityChanged;
            handler?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Worker thread body; started must be set before Dispatcher.Run, which blocks until
        /// InvokeShutdown.
        /// </summary>
        private void OnNetworkListManager(object parameter)
        {
            ManualResetEvent started = (ManualResetEvent)parameter;
            _networkListManagerContext = SynchronizationContext.Current;
            // Creates this thread's dispatcher before any event can arrive, so Dispatcher.FromThread
            // finds it for events and a Dispose that come before Dispatcher.Run is entered.
            _ = Dispatcher.CurrentDispatcher;

            _networkListManager = new NetworkListManagerClass();
            // The third callback handles each connectivity change twice: it queues an internet
            // recheck and it queues a ConnectivityChanged raise.
            NetworkEventsSink.Advise(_networkListManager, new NetworkEventsSink(OnNetworkManagerNetworkAdded, OnNetworkManagerNetworkDeleted, (id, c) => { OnNetworkManagerNetworkConnectivityChanged(id, c); UpdateConnectivityOnNetworkConnectivityChanged(id, c); }));

            // First reading: one ConnectivityChanged is posted, and the internet state is computed
            // here on the worker before the constructor is released.
            UpdateConnectivity();
            UpdateIsConnectedToInternet();

            started.Set();
            Dispatcher.Run();
        }

        /// <summary>
        /// Yields connections that the caller owns and must release; connections on other adapters
        /// are released here. Each network is released once its connections have been walked,
        /// including when the caller stops early.
        /// </summary>
        private IEnumerable<INetworkConnection> GetConnectivityConnections()
        {
            foreach (INetwork network in _networkListManager.GetNetworks(NLM_ENUM_NETWORK.NLM_ENUM_NETWORK_ALL))
            {
                // The finally block also runs when the caller leaves the loop early.
                try
                {
                    foreach (INetworkConnection connection in network.GetNetworkConnections())
                    {
                        if (this.AdapterId == Guid.Empty)
                        {
                            yield return connection;
                        }
                        else
                        {
                            if (connection.GetAdapterId() == this.AdapterId)
                            {
                                yield return connection;
                            }
                            else 
                            {
                                Marshal.ReleaseComObject(connection);
                            }

                        }
                    }
                }
                finally
                {
                    Marshal.ReleaseComObject(network);
                }
            }
        }

        private void UpdateConnectivity()
        {
            // Only posts the raise and reads no state, so every call yields one
            // ConnectivityChanged on the captured context.
            _synchronizationContext.Post((s) =>
            {
                RaiseConnectivityChanged();
            },
            null);
        }
      
        /// <summary>
        /// Computes the result on the worker and posts it to the captured context. A connection
        /// counts if it has an IPv4 or IPv6 internet flag itself, or if it is local only and its
        /// network has internet on the same family. Local IPv4 with network IPv4 internet counts;
        /// local IPv4 with only network IPv6 internet does not. An exception before a match is
        /// traced, and false is posted.
        /// </summary>
        private void UpdateIsConnectedToInternet()
        {
            bool isConnectedToInternet = false;

            try
            {
                foreach (INetworkConnection networkConnection in this.GetConnectivityConnections())
                {
                    int connectionConnectivity = (int)networkConnection.GetConnectivity();

                    if ((connectionConnectivity & (int)(NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV4_INTERNET | NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV6_INTERNET)) > 0)
                    {
                        isConnectedToInternet = true;
                        Marshal.ReleaseComObject(networkConnection);
                        // Breaking disposes the iterator, whose finally block releases the current
                        // network.
                        break;
                    }
                    else if ((connectionConnectivity & (int)(NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV4_LOCALNETWORK | NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV6_LOCALNETWORK)) > 0)
                    {
                        INetwork network = networkConnection.GetNetwork();
                        int networkConnectivity = (int)network.GetConnectivity();

                        if (((networkConnectivity & (int)(NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV4_INTERNET)) > 0 && (connectionConnectivity & (int)(NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV4_LOCALNETWORK)) > 0) ||
                            ((networkConnectivity & (int)(NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV6_INTERNET)) > 0 && (connectionConnectivity & (int)(NLM_CONNECTIVITY.NLM_CONNECTIVITY_IPV6_LOCALNETWORK)) > 0))
                        {
                            isConnectedToInternet = true;
                            Marshal.ReleaseComObject(network);
                            Marshal.ReleaseComObject(networkConnection);
                            break;
                        }

                        Marshal.ReleaseComObject(network);
                    }

                    Marshal.ReleaseComObject(networkConnection);
                }
            }
            catch (Exception ex)
            {
                Tracing.Error("NetworkConnectionConnectivityObserver.UpdateConnectivity error: {0}", ex);
            }

            _synchronizationContext.Post((s) =>
            {
                this.IsConnectedToInternet = (bool)s;
            },
            isConnectedToInternet);
        }

        private void UpdateConnectivityOnNetworkConnectivityChanged(Guid networkId, NLM_CONNECTIVITY newConnectivity)
        {
            // HACK:the first ConnectivityChanged event arrives late (Wireless adapter can not find AP before ConnectivityChanged was raised)
            Dispatcher dispatcher = Dispatcher.FromThread(_worker);
            // Queued on the worker's dispatcher; if the worker has no dispatcher, the event is
            // dropped.
            dispatcher?.BeginInvoke(new Action(this.UpdateConnectivity));
        }

        /// <summary>
        /// Network additions, deletions and connectivity changes all queue the same full recheck;
        /// the network id and the new value are not used.
        /// </summary>
        private void OnNetworkManagerNetworkConnectivityChanged(Guid networkId, NLM_CONNECTIVITY newConnectivity)
        {
            Dispatcher dispatcher = Dispatcher.FromThread(_worker);
            dispatcher?.BeginInvoke(new Action(this.UpdateIsConnectedToInternet));
        }

        private void OnNetworkManagerNetworkDeleted(Guid networkId)
        {
            Dispatcher dispatcher = Dispatcher.FromThread(_worker);
            dispatcher?.BeginInvoke(new Action(this.UpdateIsConnectedToInternet));
        }

        private void OnNetworkManagerNetworkAdded(Guid networkId)
        {
            Dispatcher dispatcher = Dispatcher.FromThread(_worker);
            dispatcher?.BeginInvoke(new Action(this.UpdateIsConnectedToInternet));
        }

        #region IDisposable

        /// <summary>
        /// InvokeShutdown makes Dispatcher.Run return so the worker exits, and Join waits at most
        /// three seconds. Setting IsConnectedToInternet to false runs on the caller's thread and
        /// raises IsConnectedToInternetChanged there if the value was true.
        /// </summary>
        public void Dispose()
        {
            if (_worker != null)
            {
                Dispatcher dispatcher = Dispatcher.FromThread(_worker);
                dispatcher?.InvokeShutdown();

                _worker.Join(3000);
                _worker = null;
                
                _networkListManager = null;
                this.IsConnectedToInternet = false;
            }
        }

        #endregion
    }
}
