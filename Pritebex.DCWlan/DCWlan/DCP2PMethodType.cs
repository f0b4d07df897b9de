using System;

namespace Pritebex.DCWlan
{
	/// <summary>
	/// Bits of the WPS config methods a peer supports.
	/// </summary>
	public enum DCP2PMethodType
	{
		DCP2PMethodStaticPin = 0x04,
		DCP2PMethodDisplayPin = 0x08,
		DCP2PMethodPBC = 0x80,
		DCP2PMethodUserPin = 0x100
	}
}
