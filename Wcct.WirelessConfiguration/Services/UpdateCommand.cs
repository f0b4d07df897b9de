/*
 * Declares the named commands of a markup command protocol: each class derives from
 * MarkupCommandBase and carries a MarkupCommand attribute whose string appears to name that
 * command. The classes have no bodies, so each one differs only by its attribute string and the
 * type argument passed to the base. Most use Nil as that argument; UpdateCommand uses string,
 * DisableWifCommand uses bool, and StartTroubleshootingCommand uses TroubleshootProfile. The last
 * six classes are sealed and the first nine are not.
 */
using System.Collections.Concurrent;
using Pritebex.Remoting;
using Wcct.WirelessConfiguration.Models;

namespace Wcct.WirelessConfiguration.Services
{
    [MarkupCommand("UPDATE")]
    public class UpdateCommand : MarkupCommandBase<string> { }

    [MarkupCommand("GET_ADAPTERLIST")]
    public class GetAdpaterListCommand : MarkupCommandBase<Nil> { }

    [MarkupCommand("GET_ADAPTER_PROFILES")]
    public class GetAdpaterProfilesCommand : MarkupCommandBase<Nil> { }

    [MarkupCommand("GET_CURRENT_STATUS")]
    public class GetCurrentStatusCommand : MarkupCommandBase<Nil> { }

    [MarkupCommand("GET_ADVANCED_STATUS")]
    public class GetAdvancedStatusCommand : MarkupCommandBase<Nil> { }

    /// <summary>
    /// This is the only command here whose type argument is a model type; WCTroubleshootViewModel
    /// fills a TroubleshootProfile with the chosen mode and profile name before it starts
    /// troubleshooting.
    /// </summary>
    [MarkupCommand("START_TROUBLESHOOTING")]
    public class StartTroubleshootingCommand : MarkupCommandBase<TroubleshootProfile> { }

    [MarkupCommand("GET_DC_STATISTICS")]
    public class GetDCStatisticsCommand : MarkupCommandBase<Nil> { }

    [MarkupCommand("STOP_TEST")]
    public class StopTestCommand : MarkupCommandBase<Nil> { }

    [MarkupCommand("GET_WIFI_INFO")]
    public class GetWifiInfoCommand : MarkupCommandBase<Nil> { }

    /// <summary>
    /// The bool type argument is the only one of its kind here.
    /// </summary>
    [MarkupCommand("DISABLE_WIFI")]
    public sealed class DisableWifCommand : MarkupCommandBase<bool> { }

    [MarkupCommand("GET_WIFI_CONNECTION")]
    public sealed class GetWifiConectionCommand : MarkupCommandBase<Nil> { }

    [MarkupCommand("RADIO_CLICK")]
    public sealed class RadioBtnClckCommand : MarkupCommandBase<Nil> { }

    [MarkupCommand("GET_DISABLE_STATUS")]
    public sealed class GetDisableStatusCommand : MarkupCommandBase<Nil> { }

    [MarkupCommand("GET_RADIO_STATUS")]
    public sealed class GetRadioStatusCommand : MarkupCommandBase<Nil> { }

    [MarkupCommand("EXIT_PROCESS")]
    public sealed class ExitAwicCommand : MarkupCommandBase<Nil> { }
}
