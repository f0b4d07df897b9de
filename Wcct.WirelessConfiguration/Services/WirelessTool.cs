/*
 * Finds network adapters whose registry entry matches a fixed PCI or USB vendor prefix, then reads
 * details of the first one found: its first IPv6 address, a board name and a dash-separated MAC
 * address. Each NetworkInterface is paired with its registry instance by comparing the interface
 * Id with the NetCfgInstanceId value under the network adapter device class key. Every registry
 * value is read through GetAdapterRegistryValue, which reopens the class key on each call.
 */
using Pritebex.Net;
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using Wcct.Infrastructure;
using Wcct.WirelessConfiguration.Models;


namespace Wcct.WirelessConfiguration.Services
{
    public static class WirelessTool
    {
        /// <summary>
        /// The well-known device class key for network adapters, opened read-only; every lookup
        /// walks its subkeys.
        /// </summary>
        private static readonly string registryBasePath =
                    "SYSTEM\\CurrentControlSet\\Control\\Class\\{4D36E972-E325-11CE-BFC1-08002BE10318}";

        /// <summary>
        /// Returns the first IPv6 unicast address of the first matching adapter, in the order
        /// UnicastAddresses lists them. If that adapter is not Up, the search stops with an empty
        /// string rather than trying later adapters. An empty string is also returned when nothing
        /// matches or no IPv6 address exists.
        /// </summary>
        public static string GetIPV6Address()
        {
            string ipv6Address = string.Empty;
            NetworkInterface[] networks = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface net in networks)
            {
                if (IsPritebex(net))
                {
                    if (net.OperationalStatus != OperationalStatus.Up)
                    {
                        return ipv6Address;
                    }
                    UnicastIPAddressInformationCollection uipc = net.GetIPProperties().UnicastAddresses;
                    foreach (UnicastIPAddressInformation i in uipc)
                    {
                        if (i.Address.AddressFamily == AddressFamily.InterNetworkV6)
                        {
                            return i.Address.ToString();
                        }
                    }
                }
            }

            return ipv6Address;
        }

        /// <summary>
        /// Fills the result from the first matching adapter only, then stops; with no match the
        /// default AdapterInfo is returned untouched.
        /// </summary>
        public static AdapterInfo GetAdapterInfoNet()
        {
            AdapterInfo info = new AdapterInfo();
            NetworkInterface[] networks = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface net in networks)
            {
                if (IsPritebex(net))
                {
                    info.Board = GetBoardNameFromRegistry(net);
                    if (info.Board == null || String.IsNullOrEmpty(info.Board.Trim()))
                    {
                        // Falls back to the word after "Pritebex " in the adapter description.
                        info.Board = GetAdapterBoardName(net.Description, "Pritebex");
                    }

                    // PhysicalAddress.ToString gives twelve hex digits with no separators, so
                    // "001122AABBCC" becomes "00-11-22-AA-BB-CC".
                    string macTemp = net.GetPhysicalAddress().ToString();
                    info.MacAddr = macTemp.Substring(0, 2) + "-" + macTemp.Substring(2, 2) + "-"
                                 + macTemp.Substring(4, 2) + "-" + macTemp.Substring(6, 2) + "-"
                                 + macTemp.Substring(8, 2) + "-" + macTemp.Substring(10, 2);
                    break;
                }
            }

            return info;
        }

        /// <summary>
        /// Derives the board name from the adapter's InfSection value: the text between its last
        /// '_' and last '.', prefixed with "AR", so "X_123.Y" gives "AR123". Returns null when no
        /// instance matches, when either character is missing or out of order, or when a registry
        /// step throws, which is logged.
        /// </summary>
        private static string GetBoardNameFromRegistry(NetworkInterface intf)
        {
            string boardName = null;

            RegistryKey subLocalKey = Registry.LocalMachine;
            try
            {
                using (RegistryKey regKey = subLocalKey.OpenSubKey(registryBasePath, false))
                {
                    string[] mySubKeyNames = regKey.GetSubKeyNames();
                    // string.Compare is case-sensitive, and missing values come back as "", so a
                    // subkey without NetCfgInstanceId never matches a non-empty Id.
                    string adapterSubKey = mySubKeyNames.FirstOrDefault(x => string.Compare(GetAdapterRegistryValue(x, "NetCfgInstanceId"), intf.Id) == 0);
                    if (adapterSubKey != null)
                    {
                        string infSection = GetAdapterRegistryValue(adapterSubKey, "InfSection");
                        int first = infSection.LastIndexOf('_');
                        int last = infSection.LastIndexOf('.');
                        if (first >= 0 && last > first)
                        {
                            boardName = "AR" + infSection.Substring(first + 1, last - first - 1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Info(ex.Message);
            }

            return boardName;
        }

        /// <summary>
        /// True when the interface's registry instance has a MatchingDeviceId of at least 12
        /// characters that, lowercased, contains either prefix below. False when no instance
        /// matches or the registry cannot be read.
        /// </summary>
        private static bool IsPritebex(NetworkInterface nt)
        {
            const string pciVenPritebex = "pci\\ven_168c";
            const string usbVidPritebex = "usb\\vid_0cf3";

            RegistryKey subLocalKey = Registry.LocalMachine;
            try
            {
                using (RegistryKey regKey = subLocalKey.OpenSubKey(registryBasePath, false))
                {
                    string[] mySubKeyNames = regKey.GetSubKeyNames();
                    foreach (string strSubKeyName in mySubKeyNames)
                    {
                        // Only subkey names of exactly four characters are treated as adapter
                        // instances; other names are skipped.
                        if (strSubKeyName.Length == 4 && GetAdapterRegistryValue(strSubKeyName, "NetCfgInstanceId") == nt.Id)
                        {
                            string deviceId = GetAdapterRegistryValue(strSubKeyName, "MatchingDeviceId");
                            if (deviceId.Length >= 12)
                            {
                                if (deviceId.ToLower().Contains(pciVenPritebex) || deviceId.ToLower().Contains(usbVidPritebex))
                                    return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logging.Info(ex.Message);
                return false;
            }

            return false;

        }

        /// <summary>
        /// Opens the class key and the named subkey afresh on each call and returns the value's
        /// ToString. A missing value gives "". Any exception also gives "", including the one
        /// raised when OpenSubKey returns null for a missing subkey, so callers never receive null.
        /// </summary>
        private static string GetAdapterRegistryValue(string index, string valueName)
        {
            string tmp = null;

            try
            {
                RegistryKey subLocalKey = Registry.LocalMachine;
                using (RegistryKey regKey = subLocalKey.OpenSubKey(registryBasePath, false))
                {
                    using (RegistryKey subKey = regKey.OpenSubKey(index, false))
                    {
                        object objValue = subKey.GetValue(valueName);
                        if (objValue != null)
                        {
                            tmp = objValue.ToString();
                        }
                        else
                        {
                            tmp = string.Empty;
                        }
                    }
                }
            }
            catch
            {
                return string.Empty;
            }

            return tmp;
        }

        /// <summary>
        /// Returns the word that follows partName and one separator character, up to the next
        /// space. For fullName "X AB12 Adapter" and partName "X", the cut starts at index 2 and
        /// gives "AB12". Returns an empty string when partName is absent or nothing follows it and
        /// its separator.
        /// </summary>
        private static string GetAdapterBoardName(string fullName, string partName)
        {
            string boardName = string.Empty;

            int index = fullName.IndexOf(partName);
            if (index == -1 || index + partName.Length + 1 > fullName.Length)
            {
                return string.Empty;
            }
            fullName = fullName.Substring(index + partName.Length + 1);
            index = fullName.IndexOf(' ');
            boardName = index >= 0 ? fullName.Substring(0, index) : fullName;

            return boardName;
        }
    }
}
