/*
 * One client of the hosted network, keyed by its MAC address text. Update gets the IP address for
 * the MAC from Arp.Resolve and then does a reverse DNS lookup. A peer counts as complete once both
 * an IP address and a host name are known. FromMacAddress builds a peer and tries one lookup
 * straight away.
 */
using System;
using System.Net;

namespace Pritebex.Net
{
    public class WlanHostedNetworkPeer
    {
        public WlanHostedNetworkPeer(Dot11MacAddress address)
        {
            MacAddress = address.ToString();
        }

        public string MacAddress { get; private set; }
        public string HostName { get; private set; }
        public string IPAddress { get; private set; }
        public bool IsComplete { get { return !string.IsNullOrEmpty(IPAddress) && !string.IsNullOrEmpty(HostName); } }

        public bool Update()
        {
            try
            {
                // IPAddress takes whatever this call returns, so a later call replaces an earlier
                // value.
                IPAddress = Arp.Resolve(MacAddress);

                if (!string.IsNullOrEmpty(IPAddress))
                {
                    var hostEntry = Dns.GetHostEntry(IPAddress);
                    var hostName = hostEntry.HostName;

                    if (!string.IsNullOrEmpty(hostName))
                    {
                        System.Net.IPAddress target = null;
                        // A reverse lookup that yields only the address text is not taken as a
                        // host name. True is returned only when a real name was stored.
                        if (!System.Net.IPAddress.TryParse(hostName, out target))
                        {
                            HostName = hostEntry.HostName;
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and reported as false, and HostName keeps its earlier
                // value.
                Tracing.Error("WlanHostedNetworkPeer.Update failed: {0}.", ex.ToString());
            }

            return false;
        }

        public static WlanHostedNetworkPeer FromMacAddress(Dot11MacAddress address)
        {
            var peer = new WlanHostedNetworkPeer(address);
            // The result is ignored here; callers can check IsComplete.
            peer.Update();
            return peer;
        }
    }
}
