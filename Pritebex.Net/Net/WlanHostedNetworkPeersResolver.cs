/*
 * Keeps the observable list of hosted network peers and fills in their IP addresses and host
 * names. Update rebuilds the list from a peer state array and tries each peer once. Peers still
 * unresolved are retried by a one-shot System.Timers.Timer once a second on a pool thread, under a
 * lock shared with Update. Each round's results are sent synchronously to the captured
 * SynchronizationContext. There OnPeersResolved refreshes the changed items, then either restarts
 * the timer or stops once all peers resolve or three minutes pass.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Pritebex.Net
{
    sealed class WlanHostedNetworkPeersResolver : IDisposable
    {
        public WlanHostedNetworkPeersResolver()
        {
            _peers = new ObservableCollection<WlanHostedNetworkPeer>();
            _readonlyPeers = new WlanHostedNetworkPeerCollection(_peers);
            _synchronizationContext = SynchronizationContext.Current;
        }

        /// <summary>
        /// Lookups run synchronously for every peer, so the calling thread waits on ARP and DNS for
        /// each one.
        /// </summary>
        public void Update(WlanHostedNetworkPeerState[] peerStates)
        {
            TryStopResolvePeers();
            // Under the lock, so a round already running on the timer thread finishes with the old
            // list first, and a later one finds no indexes until the new list is complete.
            lock (_syncObject)
            {
                _unresolvedPeerIndexes = null;
                _peers.Clear();
            }

            if (peerStates != null)
            {
                // Counts only non-null entries, so each recorded index matches the peer's position
                // in _peers. Example: states [s0, null, s2] give peers at 0 and 1, and if the
                // lookup for s2 fails, index 1 is recorded.
                int index = 0;
                var unresolvedPeerIndexes = new List<int>();

                foreach (var peerState in peerStates)
                {
                    if (peerState == null)
                    {
                        continue;
                    }

                    var peer = new WlanHostedNetworkPeer(peerState.MacAddress);
                    _peers.Add(peer);

                    if (!peer.Update())
                    {
                        unresolvedPeerIndexes.Add(index);
                    }

                    ++index;
                }

                // No timer starts when every peer resolved at once or no states were given.
                TryStartResolvePeers(unresolvedPeerIndexes);
            }
        }

        public WlanHostedNetworkPeerCollection Peers
        {
            get { return _readonlyPeers; }
        }

        private void PerformResolvePeers(object sender, ElapsedEventArgs e)
        {
            List<int> unresolvedPeerIndexes;
            var resolvedPeerIndexes = new List<int>();

            lock (_syncObject)
            {
                // create local copies of index arrays to avoid concurrent modifications
                unresolvedPeerIndexes = _unresolvedPeerIndexes;
                // None while Update refills the list; this round belongs to a stopped timer.
                if (unresolvedPeerIndexes == null)
                {
                    return;
                }
                var pendingPeerIndexes = new List<int>(unresolvedPeerIndexes);

                foreach (int index in pendingPeerIndexes)
                {
                    var peer = _peers[index];
                    peer.Update();

                    if (peer.IsComplete)
                    {
                        resolvedPeerIndexes.Add(index);
                    }
                }
            }

            // Send blocks this pool thread until the context has applied the results. The lock is
            // released first, so the context thread can take it in the meantime.
            _synchronizationContext.Send((s) => OnPeersResolved(unresolvedPeerIndexes, resolvedPeerIndexes), null);
        }

        private void OnPeersResolved(List<int> source, List<int> resolvedPeerIndexes)
        {
            // Results from a round whose list was replaced or cleared by a newer Update are
            // dropped, since their indexes refer to old peers.
            if (source != _unresolvedPeerIndexes)
            {
                return;
            }

            foreach (int index in resolvedPeerIndexes)
            {
                _unresolvedPeerIndexes.Remove(index);
                var peer = _peers[index];

                // it is known WlanHostedNetworkPeerCollection is not notified when item content is changed,
                // thus we fool it by creating a new item.
                _peers.RemoveAt(index);
                _peers.Insert(index, peer);
            }

            // Example: with two unresolved peers and one resolving each round, the second round
            // empties the list and stops the timer. A peer that never resolves keeps rounds going
            // until the first one that ends more than three minutes after the start.
            if (_unresolvedPeerIndexes.Count == 0 ||
                DateTime.Now - _startTime > MAX_RESOLVE_TIME)
            {
                TryStopResolvePeers();
            }
            else
            {
                ContinueResolvePeers();
            }
        }

        /// <summary>
        /// Takes the given list as the shared unresolved set and restarts the clock for the
        /// three-minute limit.
        /// </summary>
        private bool TryStartResolvePeers(List<int> unresolvedPeerIndexes)
        {
            if (unresolvedPeerIndexes == null ||
                unresolvedPeerIndexes.Count == 0)
            {
                return false;
            }

            _unresolvedPeerIndexes = unresolvedPeerIndexes;
            _startTime = DateTime.Now;
            _resolveTimer = new Timer(RESOLVE_TIMER_INTERVAL);
            _resolveTimer.Elapsed += PerformResolvePeers;
            // One-shot, so Elapsed fires once until ContinueResolvePeers starts the timer again.
            _resolveTimer.AutoReset = false;
            _resolveTimer.Start();

            return true;
        }

        /// <summary>
        /// Stops and disposes the timer, or returns false when none exists. The field is cleared
        /// under the lock shared with the timer callback.
        /// </summary>
        private bool TryStopResolvePeers()
        {
            if (_resolveTimer == null)
            {
                return false;
            }

            _startTime = DateTime.MinValue;
            _resolveTimer.Stop();
            _resolveTimer.Elapsed -= PerformResolvePeers;
            _resolveTimer.Dispose();

            lock (_syncObject)
            {
                _resolveTimer = null;
            }

            return true;
        }

        /// <summary>
        /// Starts another round on the one-shot timer, or returns false if the timer was stopped in
        /// the meantime.
        /// </summary>
        private bool ContinueResolvePeers()
        {
            if (_resolveTimer == null)
            {
                return false;
            }

            _resolveTimer.Start();

            return true;
        }

        public void Dispose()
        {
            TryStopResolvePeers();
        }

        /// <summary>
        /// Milliseconds between resolve rounds.
        /// </summary>
        private const int RESOLVE_TIMER_INTERVAL = 1000;

        private static readonly TimeSpan MAX_RESOLVE_TIME = TimeSpan.FromMinutes(3);
        private readonly object _syncObject = new object();
        private Timer _resolveTimer;
        private DateTime _startTime;
        private readonly ObservableCollection<WlanHostedNetworkPeer> _peers;
        private readonly WlanHostedNetworkPeerCollection _readonlyPeers;
        private List<int> _unresolvedPeerIndexes;
        private readonly SynchronizationContext _synchronizationContext;
    }
}
