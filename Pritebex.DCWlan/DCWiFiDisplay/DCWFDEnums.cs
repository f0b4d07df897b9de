using System;

namespace Pritebex.DCWiFiDisplay
{
	/// <summary>
	/// Wi-Fi Display sub-element ids, in the slot order of DCWFDInfoElements.
	/// </summary>
	internal enum DCWFDSubElementID : byte
	{
		DCWFDDeviceInfo = 0,
		DCWFDAssociatedBSSID = 1,
		DCWFDAudioFormats = 2,
		DCWFDVideoFormats = 3,
		DCWFD3DVideoFormats = 4,
		DCWFDContentProtection = 5,
		DCWFDCoupledSinkInfo = 6,
		DCWFDExtendedCapability = 7,
		DCWFDLocalIPAddress = 8,
		DCWFDSessionInfo = 9
	}

	/// <summary>
	/// The table the native resolution/refresh rate index points into.
	/// </summary>
	public enum NativeResolutionRefreshRateIndexes
	{
		IndexToCEA,
		IndexToVESA,
		IndexToHH
	}

	/// <summary>
	/// The low two bits of the device information field.
	/// </summary>
	public enum DCDisplayType
	{
		Source,
		PrimarySink,
		SecondarySink,
		SourceOrPrimarySink
	}
}
