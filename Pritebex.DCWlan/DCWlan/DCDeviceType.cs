using System;

namespace Pritebex.DCWlan
{
	/// <summary>
	/// Device category of a peer, taken from the WPS primary device type (see
	/// DCP2PDeviceImpl.SetTypeFromWPS).
	/// </summary>
	public enum DCDeviceType
	{
		DC_DeviceUnknown,
		DC_DeskTop,
		DC_Notebook,
		DC_InputDevice,
		DC_Printer,
		DC_Camera,
		DC_Storage,
		DC_NetworkInfrastructure,
		DC_Display,
		DC_MediaDevice,
		DC_GameConsole,
		DC_SmartPhone,
		DC_Mp3Player
	}
}
