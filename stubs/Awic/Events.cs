// Stand-in for the vendor's helper processes (see Program.cs): the events the Wcct program's
// proxies handle, with the ids they register.
namespace Awic
{
    using Pritebex.Remoting;

    // Port 7002, AWiC.
    [MarkupEvent("GET_RADIO_STATUS")]
    internal sealed class GetRadioStatusEvent : MarkupEventBase<RadioStatus> { }

    [MarkupEvent("GET_CONN_STATUS")]
    internal sealed class GetConnStatusEvent : MarkupEventBase<ConnectStatus> { }

    [MarkupEvent("GET_WIFI_CONNECTION")]
    internal sealed class GetWifiConnectionEvent : MarkupEventBase<WifiNetwork> { }

    [MarkupEvent("GET_DISABLE_STATUS")]
    internal sealed class GetDisableStatusEvent : MarkupEventBase<bool> { }

    // Port 7001, AWiCDiag.
    [MarkupEvent("GET_CURRENT_STATUS")]
    internal sealed class GetCurrentStatusEvent : MarkupEventBase<CurrentStatus> { }

    [MarkupEvent("GET_ADVANCED_STATUS")]
    internal sealed class GetAdvancedStatusEvent : MarkupEventBase<AdvancedStatus> { }

    [MarkupEvent("GET_WIFI_INFO")]
    internal sealed class GetWifiInfoEvent : MarkupEventBase<WifiInfo> { }
}
