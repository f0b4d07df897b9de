// Stand-in for the vendor's helper processes (see Program.cs): the commands the Wcct program sends,
// with the ids and payloads its proxies use.
namespace Awic
{
    using Pritebex.Remoting;

    [MarkupCommand("EXIT_PROCESS")]
    internal sealed class ExitProcessCommand : MarkupCommandBase<Nil> { }

    // Port 7002, AWiC.
    [MarkupCommand("GET_RADIO_STATUS")]
    internal sealed class GetRadioStatusCommand : MarkupCommandBase<Nil> { }

    [MarkupCommand("RADIO_CLICK")]
    internal sealed class RadioClickCommand : MarkupCommandBase<Nil> { }

    [MarkupCommand("GET_WIFI_CONNECTION")]
    internal sealed class GetWifiConnectionCommand : MarkupCommandBase<Nil> { }

    [MarkupCommand("GET_DISABLE_STATUS")]
    internal sealed class GetDisableStatusCommand : MarkupCommandBase<Nil> { }

    [MarkupCommand("DISABLE_WIFI")]
    internal sealed class DisableWifiCommand : MarkupCommandBase<bool> { }

    // Port 7000, AWiCMgr; the network page sends these in the FolksyCommand form, which reads the same.
    [MarkupCommand("REFRESH")]
    internal sealed class RefreshCommand : MarkupCommandBase<Nil> { }

    [MarkupCommand("GET_STATUS")]
    internal sealed class GetStatusCommand : MarkupCommandBase<Nil> { }

    // Port 7001, AWiCDiag.
    [MarkupCommand("GET_CURRENT_STATUS")]
    internal sealed class GetCurrentStatusCommand : MarkupCommandBase<Nil> { }

    [MarkupCommand("GET_ADVANCED_STATUS")]
    internal sealed class GetAdvancedStatusCommand : MarkupCommandBase<Nil> { }

    [MarkupCommand("GET_WIFI_INFO")]
    internal sealed class GetWifiInfoCommand : MarkupCommandBase<Nil> { }
}
