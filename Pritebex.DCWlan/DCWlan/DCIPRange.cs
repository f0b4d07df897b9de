using System;

namespace Pritebex.DCWlan
{
	/// <summary>
	/// The last byte of the first and the last address the DHCP server hands out.
	/// </summary>
	public struct DCIPRange
	{
		public byte from;
		public byte to;
	}
}
