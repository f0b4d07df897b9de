namespace Pritebex.Net
{
    /// <summary>
    /// The DOT11_AUTH_ALGORITHM enumeration type defines the IEEE 802.11 authentication methods.
    /// </summary>
    public enum Dot11AuthAlgorithm : uint
    {
        /// <summary>
        /// This value is not valid in all situations.
        ///   <see cref="SafeNativeMethods.WlanQueryInterface" />.<see cref="WlanOpcode.CurrentConnection" />: This value is not supported. 
        ///   <see cref="SafeNativeMethods.WlanSetProfile" />.<see cref="WlanProfileFlags.AllUser" />, <see cref="WlanSecurableObject.AllUseProfilesOrder" />: This value is not supported.
        /// </summary>
        Ieee80211_OPEN = 1,

        /// <summary>
        ///   <see cref="SafeNativeMethods.WlanQueryInterface" />.<see cref="WlanOpcode.CurrentConnection" />: This value is supported on Windows XP. 
        ///   <see cref="SafeNativeMethods.WlanSetProfile" />.<see cref="WlanProfileFlags.AllUser" />, <see cref="WlanSecurableObject.AllUseProfilesOrder" />: This value is supported on Windows XP.
        /// </summary>
        Ieee80211_SHARED_KEY,

        /// <summary>
        /// This value is not valid in all situations.
        ///   <see cref="SafeNativeMethods.WlanQueryInterface" />.<see cref="WlanOpcode.CurrentConnection" />: This value is not supported. 
        ///   <see cref="SafeNativeMethods.WlanSetProfile" />.<see cref="WlanProfileFlags.AllUser" />, <see cref="WlanSecurableObject.AllUseProfilesOrder" />: This value is not supported.
        /// </summary>
        WPA,

        /// <summary>
        /// Windows XP: Not supported
        /// </summary>
        WPA_PSK,

        /// <summary>
        /// This value is not valid in all situations.
        ///   <see cref="SafeNativeMethods.WlanQueryInterface" />.<see cref="WlanOpcode.CurrentConnection" />: This value is not supported. 
        ///   <see cref="SafeNativeMethods.WlanSetProfile" />.<see cref="WlanProfileFlags.AllUser" />, <see cref="WlanSecurableObject.AllUseProfilesOrder" />: This value is not supported.
        ///   <see cref="SafeNativeMethods.WlanSetProfileList" />: This value is not supported.
        /// </summary>
        WPA_NONE,

        /// <summary>
        /// This value is not valid in all situations.
        ///   <see cref="SafeNativeMethods.WlanQueryInterface" />.<see cref="WlanOpcode.CurrentConnection" />: This value is not supported.
        /// </summary>
        RSNA,

        /// <summary>
        /// Windows Vista: This value is not supported.
        /// </summary>
        RSNA_PSK,

        /// <summary>
        /// Indicates the start of the range that identifies authentication algorithms defined by independent hardware vendors (IHVs).
        /// </summary>
        IHV_START = 0x80000000,

        /// <summary>
        /// Indicates the end of the range that identifies authentication algorithms defined by IHVs.
        /// </summary>
        IHV_END = 0xffffffff
    }
}
