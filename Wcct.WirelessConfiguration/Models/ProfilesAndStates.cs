/*
 * Plain data types for troubleshooting: two profile records and enums for radio state, run status
 * and managed mode.
 */
namespace Wcct.WirelessConfiguration.Models
{
    public class AdapterProfile
    {
        public string Name { get; set; }

        public bool IsCcxSupported { get; set; }
    }

    public class TroubleshootProfile
    {
        public TroubleshootMode Mode { get; set; }

        public string ProfileName { get; set; }
    }

    public enum DCRadioState
    {
        /// <summary>
        /// The explicit 0 makes Unknown the default, so DC_Radio_Off is 1 and DC_Radio_On is 2.
        /// </summary>
        DC_Radio_Unknown = 0,
        DC_Radio_Off,
        DC_Radio_On,
    };

    public enum TroubleShootingRunStaus
    {
        TroubleShootingRunning,
        TroubleShootingComplete,
        None
    }

    public enum TroubleshootMode
    {
        ClientManaged,
        NetworkManaged
    }
}
