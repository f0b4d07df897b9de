/*
 * Exposes a synopsis proxy and a read-write IsDisableWlan flag.
 */
namespace Wcct.WirelessConfiguration.Services
{
    public interface ISynopsisOperationMgr
    {
        ISynopsisProxy Proxy { get; }

        bool IsDisableWlan { get; set; }
    }
}
