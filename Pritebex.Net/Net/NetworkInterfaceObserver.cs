/*
 * Keeps a read-only observable list of the machine's network interfaces that pass a caller's
 * filter. A full scan is queued on the thread pool for each filter change and each device arrival
 * or removal notification. The filtered result is posted back to the SynchronizationContext
 * captured at construction and merged there, so the list only changes on that context's thread. A
 * scan counter discards results from all but the latest scan. Construct this on a thread that has
 * a SynchronizationContext, and pass a non-null filter, since the filter is handed to Where.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using Pritebex.Toolkit;

namespace Pritebex.Net
{
    public sealed class NetworkInterfaceObserver : IDisposable
    {
        public NetworkInterfaceObserver(Func<NetworkInterface,bool> filter)
        {
            _networkInterfaceNotificationObserver = DeviceInterfaceNotificationObserver.CreateNetworkInterfaceNotificationObserver();
            _networkInterfaces = new ObservableCollection<NetworkInterface>();
            _readonlyNetworkInterfaces = new NetworkInterfaceCollection(_networkInterfaces);

            _networkInterfaceNotificationObserver.Notification += OnNetworkInterfaceNotificationObserverNotification;
            _synchronizationContext = SynchronizationContext.Current;
            // Set last because the setter starts the first scan, which needs the collections and
            // the captured context above.
            Filter = filter;
        }

        public NetworkInterfaceCollection NetworkInterfaces
        {
            get { return _readonlyNetworkInterfaces; }
        }

        public Func<NetworkInterface,bool> Filter
        {
            get
            {
                return _filter;
            }
            set
            {
                // This is delegate equality, so assigning the same method and target again starts
                // no scan.
                if (_filter != value)
                {
                    _filter = value;
                    UpdateNetworkInterfaceBackground();
                }
            }
        }

        private void UpdateNetworkInterfaceBackground()
        {
            // Only the latest scan is merged, so one that finishes late cannot bring back an older
            // snapshot or the old filter.
            int scan = Interlocked.Increment(ref _scan);
            // The filter travels as the work item's state, so each scan uses the filter that was
            // current when it was queued.
            ThreadPool.QueueUserWorkItem(
                (s) =>
                    {
                        var allNis = NetworkInterface.GetAllNetworkInterfaces();
                        var filteredNis = allNis.Where((Func<NetworkInterface, bool>)s).ToList();
                        _synchronizationContext.Post((nis) => { if (scan == Volatile.Read(ref _scan)) UpdateNetworkInterfaces((IList<NetworkInterface>)nis); },filteredNis);
                    }
                , _filter);
        }

        /// <summary>
        /// Merges a scan into the list in place. An existing entry with the same Id and Name is
        /// replaced by its fresh object at the same index and taken out of the scan list. Entries
        /// with no match are removed, and whatever remains in the scan list is appended. Example:
        /// the list is [A, B] and the scan is [B2, C], where B2 matches B. A goes to the removal
        /// list, B becomes B2, and the scan list shrinks to [C]. Then A is removed and C is added,
        /// giving [B2, C].
        /// </summary>
        private void UpdateNetworkInterfaces(IList<NetworkInterface> updatedNetworkInterfaces)
        {
            var removedNetworkInterfaces = new List<NetworkInterface>();
            var networkInterfaces = _networkInterfaces;
            int count = networkInterfaces.Count;
            for (int i = 0; i < count; ++i)
            {
                var ni = networkInterfaces[i];
                var actualNi = updatedNetworkInterfaces.FirstOrDefault(searchni => searchni.Id == ni.Id && searchni.Name == ni.Name);
                if (actualNi != null)
                {
                    updatedNetworkInterfaces.Remove(actualNi);
                    networkInterfaces[i] = actualNi;
                }
                else
                {
                    removedNetworkInterfaces.Add(ni);
                }
            }

            foreach (var ni in removedNetworkInterfaces)
            {
                _networkInterfaces.Remove(ni);
            }

            foreach (var ni in updatedNetworkInterfaces)
            {
                _networkInterfaces.Add(ni);
            }
        }

        private void OnNetworkInterfaceNotificationObserverNotification(object sender, DeviceNotificationEventArgs e)
        {
            // Other codes are ignored; only arrivals and completed removals change which
            // interfaces exist.
            if (e.Code == DeviceNotificationCode.Arrival || e.Code == DeviceNotificationCode.RemoveComplete)
            {
                UpdateNetworkInterfaceBackground();
            }
        }

        public void Dispose()
        {
            _networkInterfaceNotificationObserver.Notification -= OnNetworkInterfaceNotificationObserverNotification;
            _networkInterfaceNotificationObserver.Dispose();
        }

        private readonly SynchronizationContext _synchronizationContext;
        private readonly DeviceInterfaceNotificationObserver _networkInterfaceNotificationObserver;
        private readonly ObservableCollection<NetworkInterface> _networkInterfaces;
        private readonly NetworkInterfaceCollection _readonlyNetworkInterfaces;
        private Func<NetworkInterface, bool> _filter;
        private int _scan;
    }
}
