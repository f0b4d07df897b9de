/*
 * Wraps named operations as command strings sent through any INetworkMgrProxy. Each method first
 * throws ArgumentNullException if the proxy is null, then sends one command. REFRESH, GET_STATUS
 * and EXIT carry no payload. SET_RADIO_STATUS carries a RadioStatus and SET_POPUPS carries a Guid,
 * both passed as typed data. Methods ending in Async only send and return; any reply arrives later
 * as an incoming event.
 */
using System;

namespace Wcct.NetworkManagement
{
    public static class NetworkMgrProxyExtensions
    {
        public static void Refresh(this INetworkMgrProxy networkMgrProxy)
        {
            if (networkMgrProxy == null)
                throw new ArgumentNullException("networkMgrProxy");
            networkMgrProxy.SendCommand("REFRESH");
        }

        public static void SetRadioStatus(this INetworkMgrProxy networkMgrProxy, Adapter.RadioStatus radioStatus)
        {
            if (networkMgrProxy == null)
                throw new ArgumentNullException("networkMgrProxy");

            networkMgrProxy.SendCommand<Adapter.RadioStatus>("SET_RADIO_STATUS", radioStatus);
        }

        public static void SetPopups(this INetworkMgrProxy networkMgrProxy, Guid guid)
        {
            if (networkMgrProxy == null)
                throw new ArgumentNullException("networkMgrProxy");

            networkMgrProxy.SendCommand<Guid>("SET_POPUPS", guid);
        }



        public static void GetStatusAsync(this INetworkMgrProxy networkMgrProxy)
        {
            if (networkMgrProxy == null)
                throw new ArgumentNullException("networkMgrProxy");
            networkMgrProxy.SendCommand("GET_STATUS");
        }

        public static void ExitAsync(this INetworkMgrProxy networkMgrProxy)
        {
            if (networkMgrProxy == null)
                throw new ArgumentNullException("networkMgrProxy");

            networkMgrProxy.SendCommand("EXIT");
        }





    }
}
