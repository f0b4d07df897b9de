/*
 * Radio on/off states, PHY type codes, and a struct pairing a radio's software and hardware state.
 * A default struct has both states set to Unknown.
 */
namespace Pritebex.Net
{
    public enum Dot11RadioState
    {
        Unknown,
        On,
        Off,
    }

    public enum Dot11PhyType : uint
    {
        Unknown = 0,
        /// <summary>
        /// Any and Unknown share 0, so they are the same value.
        /// </summary>
        Any = 0,
        Fhss = 1,
        Dsss = 2,
        IRBaseband = 3,
        Ofdm = 4,
        Hrdsss = 5,
        Erp = 6,
        HT = 7,
    }

    public struct WlanPhyRadioState
    {
        public Dot11RadioState SoftwareRadioState;
        public Dot11RadioState HardwareRadioState;
    }

}
