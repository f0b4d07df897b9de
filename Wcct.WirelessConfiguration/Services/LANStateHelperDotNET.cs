/*
 * Reports whether a wired PCI Ethernet adapter is up, and passes connectivity-change notifications
 * on to subscribers. GetLANIsConnected finds the adapter's interface index by scanning .NET
 * network interfaces and checking the registry, caches that index, and then reads the adapter's
 * operational status from the native interface table with GetIfEntry. A cached index of 0 means no
 * adapter has been found yet. A failed GetIfEntry call or NotifyPowerModeChanged resets the cache,
 * so the next query scans again. ConnectivityChanged events from an internal observer are raised
 * again through a WeakDelegateManager, and Dispose unhooks and disposes that observer.
 */
using System;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;
using System.Security.Principal;
using Pritebex.Net;
using Pritebex.Toolkit;
using Wcct.Infrastructure;

namespace Wcct.WirelessConfiguration.Services
{
    /// <summary>
    /// This class is to detect LAN Adapter status
    /// </summary>


    public class LANStateHelperDotNET
    {
        /// <summary>
        /// Fills the passed row for the interface whose dwIndex is already set, and returns 0 on
        /// success, which GetIfMibIfRow relies on.
        /// </summary>
        [DllImport("iphlpapi.dll")]
        static extern uint GetIfEntry(ref MibIfRow pIfRow);

        /// <summary>
        /// Holds the ConnectivityChanged subscribers; the event accessors add and remove handlers
        /// here instead of in a delegate field.
        /// </summary>
        private readonly WeakDelegateManager _weakDelegateManager = new WeakDelegateManager();
        NetworkConnectionConnectivityObserver _conectivityObserver;
        /// <summary>
        /// Cached interface index, where 0 marks it as unset; a real index of 0 would therefore be
        /// looked up again on every access.
        /// </summary>
        private UInt32 _lanAdapterIndex = 0;
        /// <summary>
        /// constructor
        /// </summary>
        public LANStateHelperDotNET()
        {
            _conectivityObserver = new NetworkConnectionConnectivityObserver();
            _conectivityObserver.ConnectivityChanged += ConectivityObserver_ConnectivityChanged;
            
        }
        /// <summary>
        /// The finalizer passes false, so the observer branch in Dispose(bool) is skipped and the
        /// observer is touched only on an explicit Dispose.
        /// </summary>
        ~LANStateHelperDotNET()
        {
            Dispose(false);

        }

        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Unhooks the handler before disposing the observer so it cannot call back into this
        /// instance afterwards; setting the field to null makes a second Dispose do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && _conectivityObserver != null)
            {
                _conectivityObserver.ConnectivityChanged -=ConectivityObserver_ConnectivityChanged;
                _conectivityObserver.Dispose();
                _conectivityObserver = null;
            }

        }

        #endregion

        /// <summary>
        /// Forwards the observer's notification to this class's own subscribers, with this instance
        /// as the sender.
        /// </summary>
        void ConectivityObserver_ConnectivityChanged(object sender, EventArgs e)
        {
            
            this.RaiseConnectivityChanged();
            Logging.Info("jdoe network _conectivityObserver_ConnectivityChanged");
        }

        public event EventHandler ConnectivityChanged
        {
            add { _weakDelegateManager.Add(value); }
            remove { _weakDelegateManager.Remove(value); }
        }

        private void RaiseConnectivityChanged()
        {
            // Each handler returned by the manager is called in turn on the current thread; there
            // is no try block, so an exception from one handler stops the rest.
            foreach (var eventHandler in _weakDelegateManager.Enumerate<EventHandler>())
            {
                eventHandler(this, EventArgs.Empty);
            }
        }

        private UInt32 LANAdapterIndex
        {
            get
            {
                // Lazy lookup: while no adapter is found, GetLANAdapterIndex returns 0 and the
                // scan runs again on every access.
                if (_lanAdapterIndex == 0)
                {
                    _lanAdapterIndex = GetLANAdapterIndex();
                }
                Logging.Info("LANStateHelperDotNET._lANAdapterIndex=" + _lanAdapterIndex);
                return _lanAdapterIndex;
            }
        }

        /// <summary>
        /// Returns null for index 0 without calling native code. When GetIfEntry returns nonzero,
        /// it also clears the cache, so the adapter is looked up again on the next query.
        /// </summary>
        private MibIfRow? GetIfMibIfRow(UInt32 index)
        {
            if (index != 0)
            {
                MibIfRow mIR = new MibIfRow();
                mIR.dwIndex = index;
                UInt32 res = GetIfEntry(ref mIR);
                if (res != 0)
                {
                    _lanAdapterIndex = 0;
                    return null;
                }
                return mIR;
            }
            return null;
        }
        /// <summary>
        /// Get LANAdapter dwIndex
        /// detail information : 
        /// http://msdn.microsoft.com/en-us/library/aa394216.aspx
        /// Index-Specifies a variable of type DWORD that contains the IfIndex of the NDIS interface for this metwork adapter. Microsoft Windows 2000: This member is not supported.
        /// and Finally IfIndex can be retrieved from private Index field (Field Name "index").
        /// </summary>
        /// <returns></returns>
        private UInt32 GetLANAdapterIndex()
        {
            // Picks the first Ethernet, GigabitEthernet or FastEthernetFx interface whose registry
            // entry marks it as PCI, and returns at once even if its index could not be read;
            // later adapters are not tried.
            NetworkInterface[] nis = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface ni in nis)
            {
                if (ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet || ni.NetworkInterfaceType == NetworkInterfaceType.GigabitEthernet || ni.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx)
                {
                    if (IsPCICard(ni))
                    {
                        UInt32 dwIndex = 0;
                        Type t = ni.GetType();
                        object o = null;
                        try
                        {
                            // Get the private field
                            o = t.InvokeMember("index", System.Reflection.BindingFlags.NonPublic |
                            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetField, null, ni, null);
                        }
                        catch (Exception e)
                        {
                            Logging.Info("getLANdwIndex exception=" + e.ToString());
                        }
                        // If reflection threw, o is still null and Convert.ToUInt32(null) gives 0,
                        // the same value as not found.
                        dwIndex = Convert.ToUInt32(o);
                        return dwIndex;
                    }
                }
            }
            return 0;
        }
        //define LAN process, Needed
        private bool IsPCICard(NetworkInterface adapter)
        {
            // Looks under the adapter's Id in the network connection registry key; a missing key
            // gives false.
            string RegistryPath = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + adapter.Id + @"\Connection";
            using (Microsoft.Win32.RegistryKey baseKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegistryPath, false))
            {
                if (baseKey != null)
                {
                    string PNPInstanceID = baseKey.GetValue("PnpInstanceID", "").ToString();
                    int MediaSubType = Convert.ToInt32(baseKey.GetValue("MediaSubType", 0));
                    // Only values longer than three characters whose first three are PCI, compared
                    // case-sensitively, count; an id of exactly PCI is rejected.
                    if (PNPInstanceID.Length > 3 &&
                    PNPInstanceID.Substring(0, 3) == "PCI")
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// False when no adapter index is known or GetIfEntry fails; otherwise true only for the
        /// Connected or Operational status.
        /// </summary>
        public bool GetLANIsConnected()
        {
            MibIfRow? mIR = GetIfMibIfRow(this.LANAdapterIndex);
            if(mIR.HasValue)
                Logging.Info("awic jdoe GetLANIsConnected mIR.Value.operStatus"+ mIR.Value.operStatus.ToString());
            return mIR != null && (mIR.Value.operStatus == OldOperationalStatus.Connected || mIR.Value.operStatus == OldOperationalStatus.Operational);
        }
        /// <summary>
        /// Only clears the cached index; the new scan happens lazily on the next GetLANIsConnected
        /// call.
        /// </summary>
        public void NotifyPowerModeChanged()
        {
            this._lanAdapterIndex = 0;
            Logging.Info("LANStateHelperDotNET._lANAdapterIndex=0 NotifyPowerModeChanged");
        }
    }

}
