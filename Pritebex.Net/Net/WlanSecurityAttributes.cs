namespace Pritebex.Net
{
    /// <summary>
    /// This data structure contains various attributes of an 802.11 wireless LAN security configuration.
    /// </summary>
    public class WlanSecurityAttributes
    {
        /// <summary>
        /// Specifies whether security is enabled on the wireless interface.
        /// </summary>
        public bool IsSecurityEnabled { get; private set; }

        /// <summary>
        /// Specifies whether 802.1X is enabled on the wireless interface.
        /// </summary>
        public bool IsOneXEnabled { get; private set; }

        /// <summary>
        /// Specifies the authentication algorithm used. This member can have one of the values defined in the Dot11AuthAlgorithm enumeration, 
        /// or a value greater than or equal to IHV_START and less than or equal to IHV_END.
        /// </summary>
        public Dot11AuthAlgorithm AuthAlgorithm { get; private set; }

        /// <summary>
        /// Specifies the cipher algorithm used. This member can have one of the values defined in the Dot11CipherAlgorithm enumeration, 
        /// or a value greater than or equal to IHV_START and less than or equal to IHV_END.
        /// </summary>
        public Dot11CipherAlgorithm CipherAlgorithm { get; private set; }

        /// <summary>
        /// The casts keep the raw numbers. Vendor values between IHV_START and IHV_END arrive as
        /// unnamed enum values, so callers must not assume a defined member. Both flags are copied
        /// exactly as reported.
        /// </summary>
        internal WlanSecurityAttributes(SafeNativeMethods.WLAN_SECURITY_ATTRIBUTES wsas)
        {
            IsSecurityEnabled = wsas.bSecurityEnabled;
            IsOneXEnabled = wsas.bOneXEnabled;
            AuthAlgorithm = (Dot11AuthAlgorithm)wsas.dot11AuthAlgorithm;
            CipherAlgorithm = (Dot11CipherAlgorithm)wsas.dot11CipherAlgorithm;
        }
    }
}
