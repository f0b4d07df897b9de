/*
 * Converts DHCP settings between the native DCWlan config and its serializable managed form, in
 * both directions. ToManagedDCDhcpConfig builds a new managed object and turns each address into
 * text. Update writes a managed object into an existing native config and parses that text back
 * with IPAddress.Parse.
 */
using System;
using System.Linq;
using System.Net;
using Pritebex.DCWlan;

namespace DirectConnect
{
    public static class DCDhcpConfigExtensions
    {
        public static ManagedDCDhcpConfig ToManagedDCDhcpConfig(this DCDhcpConfig dhcpConfig)
        {
            if (dhcpConfig == null)
            {
                throw new ArgumentNullException("dhcpConfig");
            }

            var result = new ManagedDCDhcpConfig();
            result.autoIPAddress = dhcpConfig.autoIPAddress;
            result.enabled = dhcpConfig.enabled;
            result.gateway = dhcpConfig.gateway.ToString();
            result.leaseTime = dhcpConfig.leaseTime;
            result.mask = dhcpConfig.mask.ToString();
            // The byte bounds are copied unchanged into a new struct of the managed type.
            result.range = new ManagedDCIPRange 
            { 
                from = dhcpConfig.range.from, 
                to = dhcpConfig.range.to 
            };
            result.subnet = dhcpConfig.subnet.ToString();
            return result;
        }

        public static void Update(this DCDhcpConfig dhcpConfig, ManagedDCDhcpConfig managedDhcpConfig)
        {
            if (dhcpConfig == null)
            {
                throw new ArgumentNullException("dhcpConfig");
            }
            if (managedDhcpConfig == null)
            {
                throw new ArgumentNullException("managedDhcpConfig");
            }

            // The fields are written in order, so if a later IPAddress.Parse throws, autoIPAddress
            // and enabled have already been overwritten.
            dhcpConfig.autoIPAddress = managedDhcpConfig.autoIPAddress;
            dhcpConfig.enabled = managedDhcpConfig.enabled;
            // IPAddress.Parse throws FormatException on malformed text and ArgumentNullException
            // on null.
            dhcpConfig.gateway = IPAddress.Parse(managedDhcpConfig.gateway);
            dhcpConfig.leaseTime = managedDhcpConfig.leaseTime;
            dhcpConfig.mask = IPAddress.Parse(managedDhcpConfig.mask);
            dhcpConfig.range = new DCIPRange 
            { 
                from = managedDhcpConfig.range.from,
                to = managedDhcpConfig.range.to
            };
            dhcpConfig.subnet = IPAddress.Parse(managedDhcpConfig.subnet);
        }
    }
}
