using System;

namespace Pritebex.DCWlan
{
	/// <summary>
	/// Bits of the P2P group capability.
	/// </summary>
	public enum GroupCapability : uint
	{
		Go = 0x01
	}
}
