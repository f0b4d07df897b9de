/*
 * Serializable DHCP settings with addresses held as text. They convert to and from DCDhcpConfig.
 */
using System;

namespace DirectConnect
{
    [Serializable]
    public class ManagedDCDhcpConfig
    {
        public string subnet;
        public string gateway;
        public string mask;
        public ManagedDCIPRange range;
        public uint leaseTime;
        public bool enabled;
        public bool autoIPAddress;
    }
}
