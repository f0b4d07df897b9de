/*
 * Converts a host profile to and from its managed form by passing its P2P and DHCP parts to their
 * own extension methods. Those methods throw ArgumentNullException when a part is null.
 */
using System;
using Pritebex.DCWlan;

namespace DirectConnect
{
    public static class DCHostProfileExtensions
    {
        public static ManagedDCHostProfile ToManagedDCHostProfile(this DCHostProfile hostProfile)
        {
            if (hostProfile == null)
            {
                throw new ArgumentNullException("hostProfile");
            }

            var result = new ManagedDCHostProfile();
            result.p2pSettings = hostProfile.p2pSettings.ToManagedDCP2PConfig();
            result.dhcpSettings = hostProfile.dhcpSettings.ToManagedDCDhcpConfig();
            return result;
        }

        public static void Update(this DCHostProfile hostProfile, ManagedDCHostProfile managedHostProfile)
        {
            if (hostProfile == null)
            {
                throw new ArgumentNullException("hostProfile");
            }
            if (managedHostProfile == null)
            {
                throw new ArgumentNullException("managedHostProfile");
            }

            // P2P settings are applied before DHCP. If DHCP parsing throws, the P2P settings have
            // already changed.
            hostProfile.p2pSettings.Update(managedHostProfile.p2pSettings);
            hostProfile.dhcpSettings.Update(managedHostProfile.dhcpSettings);
        }
    }
}
