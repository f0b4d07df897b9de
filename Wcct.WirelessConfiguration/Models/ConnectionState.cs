/*
 * Enumerates eight states with implicit values, counting from Disconnecting at 0.
 */
namespace Wcct.WirelessConfiguration.Models
{
    public enum ConnectionState
    {
        Disconnecting,

        Disconnected,

        Connecting,

        Connected,

        RadioOn,

        RadioOff,

        Unknown,

        Display
    }
}
