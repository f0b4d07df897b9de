using System;

namespace Pritebex.DCWlan
{
	/// <summary>
	/// The settings this device uses when it hosts a group.
	/// </summary>
	public class DCHostProfile
	{
		public DCP2PConfig p2pSettings;
		public DCDhcpConfig dhcpSettings;
	}
}
