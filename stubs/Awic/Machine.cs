// Stand-in for the vendor's helper processes (see Program.cs): the facts they report, read from
// this machine's network interfaces instead of the Wi-Fi driver.
namespace Awic
{
    using System;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Security.Cryptography;
    using System.Text;

    internal static class Machine
    {
        public static NetworkInterface[] Interfaces()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback).ToArray();
        }

        /// <summary>
        /// The adapter: the first interface that is up, a wireless one if there is one; null if none.
        /// </summary>
        public static NetworkInterface Adapter()
        {
            var up = Interfaces().Where(n => n.OperationalStatus == OperationalStatus.Up).ToArray();
            return up.FirstOrDefault(n => n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                ?? up.FirstOrDefault();
        }

        public static bool IsLanActive()
        {
            return Interfaces().Any(n => n.NetworkInterfaceType == NetworkInterfaceType.Ethernet
                && n.OperationalStatus == OperationalStatus.Up);
        }

        public static string IPv4(NetworkInterface adapter)
        {
            return Address(adapter, AddressFamily.InterNetwork);
        }

        public static string Address(NetworkInterface adapter, AddressFamily family)
        {
            if (adapter == null)
                return null;
            var address = adapter.GetIPProperties().UnicastAddresses
                .FirstOrDefault(a => a.Address.AddressFamily == family);
            return address == null ? null : address.Address.ToString();
        }

        public static string Mac(NetworkInterface adapter)
        {
            var bytes = adapter.GetPhysicalAddress().GetAddressBytes();
            return string.Join("-", bytes.Select(b => b.ToString("X2")));
        }

        /// <summary>
        /// The interface id if it is a GUID (Windows), else a GUID made from the name (Mono gives
        /// names such as "eth0").
        /// </summary>
        public static string Guid(NetworkInterface adapter)
        {
            Guid id;
            if (System.Guid.TryParse(adapter.Id, out id))
                return adapter.Id;
            using (var md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(adapter.Name))).ToString();
            }
        }

        public static string Speed(NetworkInterface adapter)
        {
            return (adapter.Speed / 1000000) + " Mbps";
        }
    }
}
