namespace Pritebex.Net
{
    /// <summary>
    /// The DOT11_CIPHER_ALGORITHM enumeration type defines the supported IEEE 802.11 cipher algorithms.
    /// </summary>
    public enum Dot11CipherAlgorithm : uint
    {
        /// <summary>
        ///   <see cref="SafeNativeMethods.WlanQueryInterface" />.<see cref="WlanOpcode.CurrentConnection" />: This value is not supported. 
        ///   <see cref="SafeNativeMethods.WlanSetProfile" />.<see cref="WlanProfileFlags.AllUser" />, <see cref="WlanSecurableObject.AllUseProfilesOrder" />: This value is not supported.
        ///   <see cref="SafeNativeMethods.WlanSetProfileList" />: This value is not supported.
        /// </summary>
        NONE = 0x00,

        /// <summary>
        /// Windows XP: Not supported
        /// </summary>
        WEP40,

        /// <summary>
        /// Wi-Fi Protected Access (WPA) default encryption
        /// </summary>
        TKIP,

        /// <summary>
        /// Windows XP: Not supported
        /// </summary>
        CCMP = 0x04,

        /// <summary>
        /// Windows XP: Not supported
        /// </summary>
        WEP104,

        /// <summary>
        /// Windows XP with SP3, Windows Vista: Not supported
        /// </summary>
        BIP,

        /// <summary>
        /// Windows XP with SP3, Windows XP: This value is not valid in all situations. <see cref="SafeNativeMethods.WlanSetProfile" />.<see cref="WlanProfileFlags.AllUser" />, <see cref="WlanSecurableObject.AllUseProfilesOrder" />: This value is not supported.Windows XP: Not supported
        /// </summary>
        WPA_USE_GROUP = 0x100,

        /// <summary>
        /// Windows XP with SP3, Windows Vista: This value is not valid in all situations.
        ///   <see cref="SafeNativeMethods.WlanQueryInterface" />.<see cref="WlanOpcode.CurrentConnection" />: This value is not supported. 
        ///   <see cref="SafeNativeMethods.WlanSetProfile" />.<see cref="WlanProfileFlags.AllUser" />, <see cref="WlanSecurableObject.AllUseProfilesOrder" />: This value is not supported.Windows XP: Not supported
        /// </summary>
        RSN_USE_GROUP = 0x100,

        /// <summary>
        /// This value is not valid in all situations.
        ///   <see cref="SafeNativeMethods.WlanSetProfile" />.<see cref="WlanProfileFlags.AllUser" />, <see cref="WlanSecurableObject.AllUseProfilesOrder" />: This value is not supported.Windows XP: Not supported
        /// </summary>
        WEP = 0x101,

        /// <summary>
        /// Indicates the start of the range that identifies cipher algorithms defined by independent hardware vendors (IHVs).
        ///   <see cref="SafeNativeMethods.WlanQueryInterface" />.<see cref="WlanOpcode.CurrentConnection" />: This value is not supported. 
        ///   <see cref="SafeNativeMethods.WlanSetProfile" />.<see cref="WlanProfileFlags.AllUser" />, <see cref="WlanSecurableObject.AllUseProfilesOrder" />: This value is not supported.Windows XP: Not supported
        /// </summary>
        IHV_START = 0x80000000,

        /// <summary>
        /// Indicates the end of the range that identifies cipher algorithms defined by IHVs.
        ///   <see cref="SafeNativeMethods.WlanQueryInterface" />.<see cref="WlanOpcode.CurrentConnection" />: This value is not supported. 
        ///   <see cref="SafeNativeMethods.WlanSetProfile" />.<see cref="WlanProfileFlags.AllUser" />, <see cref="WlanSecurableObject.AllUseProfilesOrder" />: This value is not supported.Windows XP: Not supported
        /// </summary>
        IHV_END = 0xffffffff
    }
}
