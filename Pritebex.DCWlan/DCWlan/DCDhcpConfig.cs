/*
 * The DHCP settings of a host profile, held as public fields.
 */
using System;
using System.Net;

namespace Pritebex.DCWlan
{
	public class DCDhcpConfig
	{
		public bool autoIPAddress;
		public bool enabled;
		public IPAddress gateway;
		public IPAddress mask;
		public IPAddress subnet;
		public uint leaseTime;
		public DCIPRange range;
	}
}
