/*
 * Extension methods that classify a NetworkInterface. Two of them read the interface's registry
 * entry, using its Id as the subkey name under the network class key. The third checks whether the
 * interface holds the local address the system picks for an outbound route. A missing registry key
 * gives false rather than an error. Only the Bluetooth check catches and logs other failures.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Microsoft.Win32;

namespace Pritebex.Net
{
    public static class NetworkInterfaceExtensions
    {
        public static bool GetIsBluetoothDevice(this NetworkInterface ni)
        {
            try
            {
                // A missing Connection key makes Registry.GetValue return null, and unboxing null
                // to int throws, so that case reaches the catch and yields false. A missing value
                // yields -1, which is also false.
                int mediaSubType = GetInterfaceMediaSubType(ni.Id);
                return mediaSubType == MEDIA_SUB_TYPE_BLUETOOTH_DEVICE;
            }
            catch (Exception ex)
            {
                Tracing.Error("NetworkInterfaceExtensions.IsBluetoothDevice: {0}.", ex);
                return false;
            }
        }

        public static bool GetIsPCIDevice(this NetworkInterface adapter)
        {
            bool returnValue = false;
            // Reads from the current control set, as the media subtype lookup below does.
            string keyAddr = "SYSTEM\\CurrentControlSet\\Control\\Network\\{4D36E972-E325-11CE-BFC1-08002BE10318}\\" + adapter.Id + "\\Connection";
            // Opened read-only. It is null when the interface has no Connection entry, which
            // leaves the result false.
            RegistryKey Key = Registry.LocalMachine.OpenSubKey(keyAddr, false);
            if (Key != null)
            {
                string PnPInstanceID = Key.GetValue("PnpInstanceID", "").ToString();
                int MediaSubType = Convert.ToInt32(Key.GetValue("MediaSubType", 0));

                // Case-sensitive prefix test. Because the length must be more than three
                // characters, an id of exactly "PCI" gives false.
                if (PnPInstanceID.Length > 3 && PnPInstanceID.Substring(0, 3) == "PCI")
                {
                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }
                Key.Close();
            }
            return returnValue;
        }

        public static bool GetIsActive(this NetworkInterface ni)
        {
            string myHost = Dns.GetHostName();
            IPAddress internewworkroute;

            // Connecting a UDP socket sends nothing, but it makes the system choose the local
            // address it would use to reach this host's own name on port 80. Failures in the host
            // lookup or the socket are not caught here.
            using (UdpClient s = new UdpClient(myHost, 80))
            {
                internewworkroute = ((IPEndPoint)s.Client.LocalEndPoint).Address;

            }
            IPInterfaceProperties intefaceProperties = ni.GetIPProperties();

            // True as soon as any unicast address of this interface equals that chosen local
            // address.
            foreach (UnicastIPAddressInformation address in intefaceProperties.UnicastAddresses)
            {
                if (address.Address.Equals(internewworkroute))
                {
                    return true;
                }
            }
            return false;
        }
        private static int GetInterfaceMediaSubType(string id)
        {
            string path = string.Format(
                "{0}\\{1}\\Connection",
                NETWORK_INTERFACE_PATH,
                id);

            // Registry.GetValue takes a full path that starts with the hive name, which is why
            // NETWORK_INTERFACE_PATH includes it. It returns -1 when the value is absent.
            var value = Registry.GetValue(path, "MediaSubType", -1);
            return (int)value;
        }
        const string NETWORK_INTERFACE_PATH = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}";

        const int MEDIA_SUB_TYPE_BLUETOOTH_DEVICE = 7;
    }
}
