/*
 * Finds the IP address for a MAC address by running the system arp -a command and parsing its
 * output. GetArpTable keeps a static cache of the parsed table and rebuilds it through
 * RetriveArpTable at most once per MIN_UPDATE_INTERVAL. RetriveArpTable gets the raw text from
 * GetARPResult. The table is an InterfaceArpCollection keyed by interface IP, and each
 * InterfaceArp in it maps a MAC to the IPs listed under that interface. Resolve walks the
 * interfaces and prefers a hit where both the interface IP and the host IP begin with 192.168.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace Pritebex.Net
{
    public static class Arp
    {
        /// <summary>
        /// The last parsed table, shared by all callers; a refresh replaces it whole and never
        /// edits it in place.
        /// </summary>
        private static InterfaceArpCollection _cache = null;

        private static TimeSpan MIN_UPDATE_INTERVAL = TimeSpan.FromMilliseconds(1000);
        /// <summary>
        /// Starts at DateTime.MinValue, so the first GetArpTable call always refreshes.
        /// </summary>
        private static DateTime _lastUpdateTime;

        /// <summary>
        /// Returns null for a null or empty MAC, or when no interface lists that MAC. Otherwise
        /// each matching IP is assigned to hostip in table order. The first IP whose interface IP
        /// and own IP both start with 192.168 is returned at once; if none does, the last match
        /// seen is returned. Example: a MAC listed first under an interface outside 192.168, then
        /// under a 192.168 interface with a 192.168 IP, resolves to the second entry.
        /// </summary>
        public static string Resolve(string macAddress)
        {
            Tracing.Info("-----------------In ARP Resolve: ----------------------------");

            if (string.IsNullOrEmpty(macAddress))
                return null;

            Tracing.Info("In ARP Resolve: MAC = {0}", macAddress);
            InterfaceArpCollection arpTable = GetArpTable();
            // Lowercased because the table lookup is case-sensitive, so only entries stored in
            // lowercase can match.
            string target = macAddress.ToLower();
            string hostip = null;

            foreach (InterfaceArp ifc in arpTable)    //one loop
            {
                var arpList = ifc[target];
                string interfaceIP = ifc.InterfaceIP.ToString();
                if (arpList != null)
                {
                    foreach (string ip in arpList)
                    {
                        Tracing.Info("In ARP Resolve: resolve hostname through ip, ip = {0}", ip.ToString());
                        hostip = ip;    //support ip combined with interface
					//first, compare the first 7 person of ip address of host and interface:192.168
                        int i = 0;
                        string str = "192.168";
                        // i ends at 7 only if all seven characters of the prefix match; any
                        // mismatch leaves it lower, and the host IP test is skipped.
                        for (i = 0; i < 7; i++)
                        {
                            if (interfaceIP[i] != str[i])
                                break;
                        }
                        if (i == 7)
                        {
                            int j = 0;
                            // The same prefix test on the host IP, run only when the interface IP
                            // has passed.
                            for (j = 0; j < 7; j++)
                            {
                                if (hostip[j] != str[j])
                                    break;
                            }
                            if (j == 7)
                            {
                                // Ends the whole search, so later interfaces cannot overwrite
                                // hostip.
                                return hostip;
                            }
                        }
                    }
               }
               else
                   Tracing.Info("In ARP Resolve: List = null");
            }
            return hostip;
        }

        private static InterfaceArpCollection GetArpTable()
        {
            // Refreshes only when more than one second has passed since the last rebuild; calls
            // inside that window reuse _cache, so arp runs at most about once per second.
            if (DateTime.Now - _lastUpdateTime > MIN_UPDATE_INTERVAL)
            {
                _cache = RetriveArpTable();
                _lastUpdateTime = DateTime.Now;
            }

            return _cache;
        }

        /// <summary>
        /// Builds the table line by line. A line matching the interface pattern starts a new
        /// InterfaceArp, and each following line matching the IP/MAC pattern is added to it.
        /// Non-header lines before the first header are skipped, as are lines matching neither
        /// pattern. A repeated interface IP makes cache.Add throw, and that is wrapped like any
        /// other failure.
        /// </summary>
        private static InterfaceArpCollection RetriveArpTable()
        {
            InterfaceArpCollection cache = new InterfaceArpCollection();

            try
            {
                InterfaceArp current = null;
                string arpResult = GetARPResult();
                // Splitting on both \n and \r yields an empty string between each CR and LF; the
                // empty check below drops those.
                foreach (string s in arpResult.Split(new char[] { '\n', '\r' }))
                {
                    if (string.IsNullOrEmpty(s) == false)
                    {
                        //Add dest for current interface
                        if (current != null)
                        {
                            // A false result means the line is not an entry, so it is tried as the
                            // header of the next interface.
                            if (current.AddFromString(s) == false)
                            {
                                var arp = InterfaceArp.FromString(s);
                                if (arp != null)
                                {
                                    current = arp;
                                    cache.Add(current);
                                }
                            }
                        }
                        else
                        {
                            var arp = InterfaceArp.FromString(s);
                            if (arp != null)
                            {
                                current = arp;
                                cache.Add(current);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("IPInfo: Error Parsing 'arp -a' results", ex);
            }
            return cache;
        }

        /// <summary>
        /// Runs arp -a with no window and captures its standard output; ReadToEnd returns only once
        /// the process closes that stream. Start failures are wrapped, and the finally block
        /// releases the Process whether or not reading succeeded.
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        private static string GetARPResult()
        {
            Process proc = null;
            string arpString = string.Empty;

            try
            {
                ProcessStartInfo psi = new ProcessStartInfo("arp", "-a");
                psi.CreateNoWindow = true;
                psi.UseShellExecute = false;
                psi.RedirectStandardOutput = true;
                proc = Process.Start(psi);
                arpString = proc.StandardOutput.ReadToEnd();
            }
            catch (Exception ex)
            {
                throw new Exception("Arp: Error retrieving 'arp -a' results.", ex);
            }
            finally
            {
                if (proc != null)
                    proc.Close();
            }

            return arpString;
        }

        /// <summary>
        /// Entries for one interface: maps each MAC string to the IPs listed for it, in the order
        /// they were read.
        /// </summary>
        internal class InterfaceArp
        {
            /// <summary>
            /// Matches a header of the form name, colon, interface IP, three dashes, then 0x
            /// followed by one or two word characters.
            /// </summary>
            private const string INGTERFACE_PATTERN = @"^(?<NAME>[^:]*):\s*(?<IP>\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3})\s*---\s*(?<INDEX>0x\w{1,2})$";
            /// <summary>
            /// Matches an entry line: an IP, then a MAC of six hex pairs joined by hyphens, then
            /// the rest of the line as TYPE.
            /// </summary>
            private const string IP_MAC_PATTERN = @"^\s*(?<IP>\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3})\s*(?<MAC>[0-9A-Fa-f]{2}\-[0-9A-Fa-f]{2}\-[0-9A-Fa-f]{2}\-[0-9A-Fa-f]{2}\-[0-9A-Fa-f]{2}\-[0-9A-Fa-f]{2})\s*(?<TYPE>.*)$";

            private readonly string _interafceIP;

            public static InterfaceArp FromString(string s)
            {
                Match match = Regex.Match(s, INGTERFACE_PATTERN);
                if (match.Success)
                {
                    GroupCollection groups = match.Groups;
                    // Four groups are the whole match plus NAME, IP and INDEX; only IP is kept.
                    if (groups != null && groups.Count == 4)
                    {
                        return new InterfaceArp(groups["IP"].Value);
                    }
                }
                return null;
            }

            /// <summary>
            /// Uses the default ordinal comparer, so MAC lookups are case-sensitive.
            /// </summary>
            private readonly Dictionary<string, IList<string>> _table =
                new Dictionary<string, IList<string>>();

            public InterfaceArp(string interafceIP)
            {
                if (string.IsNullOrEmpty(interafceIP))
                    throw new ArgumentException("Invalid interface ip.");

                _interafceIP = interafceIP;
            }

            public string InterfaceIP
            {
                get { return _interafceIP; }
            }

            /// <summary>
            /// Returns null, not an empty list, when the MAC is absent; Resolve relies on that null
            /// check.
            /// </summary>
            public IList<string> this[string macAddress]
            {
                get
                {
                    IList<string> dests = null;
                    _table.TryGetValue(macAddress, out dests);
                    return dests;
                }
            }

            /// <summary>
            /// Appends, so a MAC seen twice keeps both IPs in arrival order, and an IP listed twice
            /// for one MAC is stored twice.
            /// </summary>
            public void Add(string macAddress, string ipAddress)
            {
                if (macAddress is null)
                    throw new ArgumentNullException("macAddress");

                if (ipAddress is null)
                    throw new ArgumentNullException("ipAddress");

                IList<string> dests = null;
                if (!_table.TryGetValue(macAddress, out dests))
                {
                    dests = new List<string>();
                    _table.Add(macAddress, dests);
                }
                dests.Add(ipAddress);
            }

            /// <summary>
            /// Returns true only when the line is an entry and was added; false leaves the table
            /// unchanged.
            /// </summary>
            public bool AddFromString(string s)
            {
                Match match = Regex.Match(s, IP_MAC_PATTERN);
                if (match.Success)
                {
                    Group ipGroup = match.Groups["IP"];
                    Group macGroup = match.Groups["MAC"];
                    if (ipGroup.Success && macGroup.Success)
                    {
                        Add(macGroup.Value, ipGroup.Value);
                        return true;
                    }
                }
                return false;
            }
        }
        
        /// <summary>
        /// Keyed by InterfaceIP, so adding a second interface with the same IP throws
        /// ArgumentException.
        /// </summary>
        internal class InterfaceArpCollection : KeyedCollection<string, InterfaceArp>
        {
            protected override string GetKeyForItem(InterfaceArp item)
            {
                return item.InterfaceIP;
            }
        }        
    }
}
