/*
 * Serializable host profile holding managed DHCP and P2P settings.
 */
using System;

namespace DirectConnect
{
    [Serializable]
    public class ManagedDCHostProfile
    {
        public ManagedDCDhcpConfig dhcpSettings;
        public ManagedDCP2PConfig p2pSettings;
    }
}
