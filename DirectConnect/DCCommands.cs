using Pritebex.Remoting;

namespace DirectConnect
{
    /// <summary>
    /// The commands another process sends on the markup command channel; neither carries a
    /// payload.
    /// </summary>
    [MarkupCommand("DC_SCAN_DEVICES")]
    public sealed class DCScanDevicesUICommand : MarkupCommandBase<Nil> { }

    /// <summary>
    /// Closes the application when its authorization is the current Windows account name.
    /// </summary>
    [MarkupCommand("DC_EXIT_APPLICATION")]
    public sealed class DCExitApplicationCommand : MarkupCommandBase<Nil> { }
}
