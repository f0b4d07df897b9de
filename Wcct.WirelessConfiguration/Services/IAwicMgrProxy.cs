/*
 * A proxy that reports whether it is available and sends markup commands.
 */
using Pritebex.Remoting;

namespace Wcct.WirelessConfiguration.Services
{
    public interface IAwicMgrProxy
    {
        bool IsAvailable { get; }

        void SendCommand(IMarkupCommand markupCommand);
    }
}
