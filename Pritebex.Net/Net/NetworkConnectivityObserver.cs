/*
 * Hosts a NetworkListManager on a dedicated background STA thread that runs a Dispatcher loop. The
 * constructor starts that thread and blocks until the manager is created and the subclass hook
 * OnNetworkListManagerInitialized has run, so the hook runs before any derived constructor body.
 * GetConnectivityConnections lazily lists connections filtered by AdapterId. Dispose stops the
 * loop and drops the thread and manager.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using NETWORKLIST;
using System.Windows.Threading;

namespace Pritebex.Net
{
    /// <summary>
    /// Provides notifications when the current network connectivity changes. 
    /// </summary>
    public abstract class NetworkConnectivityObserver : IDisposable
    {
        /// <summary>
        /// Captured on the thread that constructs the observer, so subclasses can post callback
        /// work back to it.
        /// </summary>
        protected readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;

        protected Thread _worker;

        protected NetworkListManager _networkListManager;

        /// <summary>
        /// Using 0GUID means to listen for events of all available adapters.
        /// </summary>
        public NetworkConnectivityObserver()
            : this(Guid.Empty)
        {
        }

        /// <param name="adapterId"> The GUID of the adapter that you want to receive the address list for. </param>
        public NetworkConnectivityObserver(Guid adapterId)
        {
            AdapterId = adapterId;
            _worker = new Thread(OnNetworkListManager);
            // The COM object created on this thread lives in its apartment, and Dispatcher.Run
            // pumps messages for it.
            _worker.SetApartmentState(ApartmentState.STA);
            _worker.IsBackground = true;
            using (var manualResetEvent = new ManualResetEvent(false))
            {
                _worker.Start(manualResetEvent);
                manualResetEvent.WaitOne();
            }
        }

        /// <summary>
        /// The GUID of the adapter that you want to receive the address list for.
        /// </summary>
        public System.Guid AdapterId { get; private set; }

        /// <summary>
        /// Guid.Empty yields every connection. Connections that fail to match are released at once,
        /// and each network is released after its connections are walked.
        /// </summary>
        protected IEnumerable<INetworkConnection> GetConnectivityConnections()
        {
            foreach (INetwork network in _networkListManager.GetNetworks(NLM_ENUM_NETWORK.NLM_ENUM_NETWORK_ALL))
            {
                foreach (INetworkConnection connection in network.GetNetworkConnections())
                {
                    if (AdapterId == Guid.Empty)
                    {
                        yield return connection;
                    }
                    else if (connection.GetAdapterId() == AdapterId)
                    {
                        yield return connection;
                    }
                    else
                    {
                        Marshal.ReleaseComObject(connection);
                    }
                }
                Marshal.ReleaseComObject(network);
            }
        }

        private void OnNetworkListManager(object parameter)
        {
            var started = (ManualResetEvent) parameter;
            _networkListManager = new NetworkListManagerClass();
            OnNetworkListManagerInitialized();
            started.Set();
            // Blocks until Dispose calls InvokeShutdown on this thread's dispatcher.
            Dispatcher.Run();
        }

        protected abstract void OnNetworkListManagerInitialized();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_worker != null)
            {
                Dispatcher dispatcher = Dispatcher.FromThread(_worker);
                if (dispatcher != null)
                    dispatcher.InvokeShutdown();

                // Waits at most 3000 ms, then clears the references whether or not the thread
                // ended.
                _worker.Join(3000);
                _worker = null;
                _networkListManager = null;
            }
        }

    }
}
