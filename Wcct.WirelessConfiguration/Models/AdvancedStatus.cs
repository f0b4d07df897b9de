/*
 * Carries a fixed set of text values named for a wireless link's settings, such as channel, rates,
 * power levels and signal readings. Every member is a plain get/set string with no logic, so any
 * parsing or formatting of these values happens wherever the object is filled.
 */
namespace Wcct.WirelessConfiguration.Models
{
    public partial class Troubleshoot
    {
        /// <summary>
        /// No constructor sets defaults, so each property stays null until assigned.
        /// </summary>
        public class AdvancedStatus
        {
            public string NetworkName { get; set; }

            public string ServerBasedAuth { get; set; }
            public string DataEncryption { get; set; }
            public string AuthType { get; set; }

            public string Qos { get; set; }
            public string MacAddress { get; set; }

            public string PowerSavaMode { get; set; }

            public string CurPowerLevel { get; set; }

            public string AvlPowerLevel11A { get; set; }

            public string AvlPowerLevel11B { get; set; }


            public string SignalStrength { get; set; }

            public string SignalQuality { get; set; }

            public string UpTime { get; set; }

            public string Preamble11B { get; set; }

            public string ReceiveRate { get; set; }

            public string TransmitRate { get; set; }

            public string Channel { get; set; }

            public string Frequency { get; set; }

            public string ChannelSet { get; set; }

        }


    }
}
