using Pritebex.Remoting;
using Wcct.WirelessConfiguration.Models;

namespace Wcct.WirelessConfiguration.Services
{
	/// <summary>
	/// Update WC troubleshoot status
	/// </summary>
	[MarkupEvent("UPDATE_STATUS")]
	public class StatusEvent : MarkupEventBase<Troubleshoot>
	{
	}

	/// <summary>
	/// Wireless Adapter List
	/// </summary>
	[MarkupEvent("GET_ADAPTERLIST")]
	public class GetAdapterlistEvent : MarkupEventBase<string>
	{
	}

	/// <summary>
	/// Get Profiles
	/// </summary>
	[MarkupEvent("GET_ADAPTER_PROFILES")]
	public class GetAdapterProfilesEvent : MarkupEventBase<AdapterProfile[]>
	{
	}

	/// <summary>
	/// Get Current Status
	/// </summary>
	[MarkupEvent("GET_CURRENT_STATUS")]
	public class GetCurrentStatusEvent : MarkupEventBase<Troubleshoot.CurrentStatus>
	{
	}

	/// <summary>
	/// Get Advanced Status
	/// </summary>
	[MarkupEvent("GET_ADVANCED_STATUS")]
	public class GetAdvancedStatusEvent : MarkupEventBase<Troubleshoot.AdvancedStatus>
	{
	}

	/// <summary>
	/// Start Troubleshooting
	/// </summary>
	[MarkupEvent("START_TROUBLESHOOTING")]
	public class StartTroubleshootingEvent : MarkupEventBase<Troubleshoot.Troubleshooting>
	{
	}

	/// <summary>
	/// Get DC Statistics
	/// </summary>
	[MarkupEvent("GET_DC_STATISTICS")]
	public class GetDCStatisticsEvent : MarkupEventBase<Troubleshoot.DiaDiagnostics>
	{
	}

	/// <summary>
	/// Stop Test
	/// </summary>
	[MarkupEvent("STOP_TEST")]
	public class StopTestEvent : MarkupEventBase<string>
	{
	}

	/// <summary>
	/// Card Plug Out
	/// </summary>
	[MarkupEvent("CARD_PLUG_OUT")]
	public class CardPlugOutEvent : MarkupEventBase<string>
	{
	}

	/// <summary>
	/// Get WifiInfos
	/// </summary>
	[MarkupEvent("GET_WIFI_INFO")]
	public class GetWifiInfoEvent : MarkupEventBase<WifiInfo>
	{
	}

	/// <summary>
	/// Get Wifi Connection
	/// </summary>
	[MarkupEvent("GET_WIFI_CONNECTION")]
	public class GetWifiConectionEvent : MarkupEventBase<WifiNetwork>
	{
	}

	/// <summary>
	/// Get Connection Statu
	/// </summary>
	[MarkupEvent("GET_CONN_STATUS")]
	public class GetConnStatusEvent : MarkupEventBase<ConnectStatus>
	{
	}

	/// <summary>
	/// Get Radio On/Off Status
	/// </summary>
	[MarkupEvent("GET_RADIO_STATUS")]
	public class GetRadioStatusEvent : MarkupEventBase<RadioStatus>
	{
	}

	/// <summary>
	/// Get Disable Status
	/// </summary>
	[MarkupEvent("GET_DISABLE_STATUS")]
	public class GetDisableStatusEvent : MarkupEventBase<bool>
	{
	}

	/// <summary>
	/// Restart Awic
	/// </summary>
	[MarkupEvent("RESTART_AWIC")]
	public class RestartAwicEvent : MarkupEventBase<Nil>
	{
	}


	/// <summary>
	/// Matched to StatusEvent by attribute; Process casts the event but does nothing else with it.
	/// </summary>
	[MarkupEventHandler(typeof(StatusEvent))]
	public class UpdateWCStautsHandler : IDataHandler<IMarkupEvent, IWirelessConfigurationProxy>
	{
		public void Process(IMarkupEvent data, IWirelessConfigurationProxy context)
		{
			// The cast throws if data is not a StatusEvent.
			StatusEvent status = (StatusEvent)data;
		}
	}
}
