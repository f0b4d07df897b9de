using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

// The Network List Manager types that the connectivity observers call, written by hand in place of
// the imported type library. Methods named only to hold a vtable slot must not be called.
namespace NETWORKLIST
{
    public enum NLM_ENUM_NETWORK
    {
        NLM_ENUM_NETWORK_ALL = 3
    }

    [Flags]
    public enum NLM_CONNECTIVITY
    {
        NLM_CONNECTIVITY_IPV4_LOCALNETWORK = 0x20,
        NLM_CONNECTIVITY_IPV4_INTERNET = 0x40,
        NLM_CONNECTIVITY_IPV6_LOCALNETWORK = 0x200,
        NLM_CONNECTIVITY_IPV6_INTERNET = 0x400
    }

    [ComImport]
    [Guid("DCB00000-570F-4A9B-8D69-199FDBA5723B")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface NetworkListManager
    {
        /// <summary>
        /// The returned collection is enumerated through its NewEnum.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        IEnumerable GetNetworks([In] NLM_ENUM_NETWORK Flags);
    }

    [ComImport]
    [Guid("DCB00C01-570F-4A9B-8D69-199FDBA5723B")]
    [ClassInterface(ClassInterfaceType.None)]
    public class NetworkListManagerClass : NetworkListManager
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern IEnumerable GetNetworks([In] NLM_ENUM_NETWORK Flags);
    }

    [ComImport]
    [Guid("DCB00002-570F-4A9B-8D69-199FDBA5723B")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INetwork
    {
        void GetName();
        void SetName();
        void GetDescription();
        void SetDescription();
        void GetNetworkId();
        void GetDomainType();

        [return: MarshalAs(UnmanagedType.Interface)]
        IEnumerable GetNetworkConnections();

        void GetTimeCreatedAndConnected();
        void get_IsConnectedToInternet();
        void get_IsConnected();

        NLM_CONNECTIVITY GetConnectivity();
    }

    [ComImport]
    [Guid("DCB00005-570F-4A9B-8D69-199FDBA5723B")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INetworkConnection
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        INetwork GetNetwork();

        void get_IsConnectedToInternet();
        void get_IsConnected();

        NLM_CONNECTIVITY GetConnectivity();

        void GetConnectionId();

        Guid GetAdapterId();
    }

    [ComImport]
    [Guid("DCB00004-570F-4A9B-8D69-199FDBA5723B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface INetworkEvents
    {
        void NetworkAdded([In] Guid networkId);
        void NetworkDeleted([In] Guid networkId);
        void NetworkConnectivityChanged([In] Guid networkId, [In] NLM_CONNECTIVITY newConnectivity);
        void NetworkPropertyChanged([In] Guid networkId, [In] int flags);
    }

    /// <summary>
    /// Passes the Network List Manager's network events to the given handlers; a null handler
    /// ignores its event. The manager calls it on the apartment that advised it.
    /// </summary>
    [ComVisible(true)]
    public sealed class NetworkEventsSink : INetworkEvents
    {
        private readonly Action<Guid> _added;
        private readonly Action<Guid> _deleted;
        private readonly Action<Guid, NLM_CONNECTIVITY> _changed;

        public NetworkEventsSink(Action<Guid> added, Action<Guid> deleted, Action<Guid, NLM_CONNECTIVITY> changed)
        {
            _added = added;
            _deleted = deleted;
            _changed = changed;
        }

        /// <summary>
        /// Subscribes the sink to the manager's INetworkEvents connection point; the subscription
        /// lasts as long as the manager.
        /// </summary>
        public static void Advise(object manager, INetworkEvents sink)
        {
            Guid iid = typeof(INetworkEvents).GUID;
            IConnectionPoint connectionPoint;
            ((IConnectionPointContainer)manager).FindConnectionPoint(ref iid, out connectionPoint);
            int cookie;
            connectionPoint.Advise(sink, out cookie);
        }

        public void NetworkAdded(Guid networkId)
        {
            _added?.Invoke(networkId);
        }

        public void NetworkDeleted(Guid networkId)
        {
            _deleted?.Invoke(networkId);
        }

        public void NetworkConnectivityChanged(Guid networkId, NLM_CONNECTIVITY newConnectivity)
        {
            _changed?.Invoke(networkId, newConnectivity);
        }

        public void NetworkPropertyChanged(Guid networkId, int flags)
        {
        }
    }
}
