/*
 * Carries one wireless adapter's MAC address and board strings as public fields, both null until
 * assigned.
 */
namespace Wcct.WirelessConfiguration.Models
{
    public class AdapterInfo
    {
        public string MacAddr;
        public string Board;
        public AdapterInfo()
        {
        }
    }
}
