using System;
using System.Net.NetworkInformation;

namespace Pritebex.DCWlan
{
	/// <summary>
	/// A Wi-Fi Direct peer as the rest of the program sees it; DCP2PDeviceImpl is the only
	/// implementation.
	/// </summary>
	public interface DCP2PDevice
	{
		string name { get; }
		DCDeviceType type { get; }
		PhysicalAddress p2pDeviceAddress { get; }
		bool isNetworkHost { get; }
		Pritebex.DCWiFiDisplay.DCWFDInfoElements DCWFDInfo { get; }
	}
}
