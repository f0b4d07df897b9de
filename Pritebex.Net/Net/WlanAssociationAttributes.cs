using System;
using System.Text;

namespace Pritebex.Net
{
    /// <summary>
    /// This data structure contains various attributes of an 802.11 wireless LAN network association.
    /// </summary>
    public class WlanAssociationAttributes
    {
        /// <summary>
        /// SSID argument.
        /// </summary>
        public byte[] Ssid { get; private set; }

        /// <summary>
        /// Length of the Ssid argument.
        /// </summary>
        public int SsidLength { get; private set; }

        /// <summary>
        /// BSS Type argument.
        /// </summary>
        public Dot11BssType BssType { get; private set; }

        /// <summary>
        /// BSSID argument.
        /// </summary>
        public Dot11MacAddress Bssid { get; private set; }

        /// <summary>
        /// PHY type argument.
        /// </summary>
        public Dot11PhyType PhyType { get; private set; }

        /// <summary>
        /// PHY index argument.
        /// </summary>
        public uint PhyIndex { get; private set; }

        /// <summary>
        /// Signal quality argument that is an integer between 0 and 100. The higher the value, the better the signal quality.
        /// </summary>
        public uint SignalQuality { get; private set; }

        /// <summary>
        /// Receiving rate argument. This value has been deprecated since Windows Vista with SP1 and always returns 0 since Windows Vista. 
        /// </summary>
        public uint RxRate { get; private set; }

        /// <summary>
        /// Transmission rate argument. This value has been deprecated since Windows Vista with SP1 and always returns 0 since Windows Vista. 
        /// </summary>
        public uint TxRate { get; private set; }

        /// <summary>
        /// Only the first SsidLength bytes are decoded, so zero padding after the SSID never
        /// reaches the string.
        /// </summary>
        public string FriendlySsid
        {
            get
            {
                if (Ssid != null)
                    return Encoding.UTF8.GetString(Ssid, 0, SsidLength);
                else
                    return null;
            }

            set
            {
                if (value != null)
                {
                    // An 802.11 SSID is at most 32 octets. An input longer than 32 UTF-8 bytes
                    // makes Array.Copy throw.
                    Ssid = new byte[32];
                    var bytes = Encoding.UTF8.GetBytes(value);
                    Array.Copy(bytes, Ssid, bytes.Length);
                    SsidLength = bytes.Length;
                }
                else
                {
                    // SsidLength is left as it was; the getter returns null whenever Ssid is null.
                    Ssid = null;
                }
            }
        }

        /// <summary>
        /// Numeric native fields are cast to enums unchecked, so values outside the named members
        /// pass through unchanged.
        /// </summary>
        internal WlanAssociationAttributes(SafeNativeMethods.WLAN_ASSOCIATION_ATTRIBUTES waats)
        {
            SsidLength = waats.dot11Ssid.uSSIDLength;
            Ssid = waats.dot11Ssid.ucSSID;
            BssType = waats.dot11BssType;
            Bssid = waats.dot11Bssid;
            PhyIndex = waats.uDot11PhyIndex;
            PhyType = (Dot11PhyType)waats.dot11PhyType;
            SignalQuality = waats.wlanSignalQuality;
            TxRate = waats.ulTxRate;
            RxRate = waats.ulRxRate;
        }
    }
}
