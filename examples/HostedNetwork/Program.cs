using System;
using System.Threading;
using Pritebex.Net;

namespace HostedNetworkExample
{
    /// <summary>
    /// Starts a hosted network, prints its status and stops it. On Linux it runs against the WLAN API
    /// stand-in (stubs/wlanapi), which the build copies beside it.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            // WlanHostedNetwork posts its status events to the context of the thread that creates it.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            using (var network = new WlanHostedNetwork())
            {
                network.Start("DC-Example", "0123456789abcdef0123456789abcdef", 5);
                WlanHostedNetworkStatus status = network.Status;
                Console.WriteLine("{0}: {1}, BSSID {2}, {3} peers", network.ConnectionSettings.FriendlySsid, status.State, status.Bssid, status.PeerList.Length);
                network.Stop();
                Console.WriteLine("{0}: {1}", network.ConnectionSettings.FriendlySsid, network.Status.State);
            }
        }
    }
}
