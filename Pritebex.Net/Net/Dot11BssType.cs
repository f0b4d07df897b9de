namespace Pritebex.Net
{
    /// <summary>
    /// The DOT11_BSS_TYPE enumeration type defines the IEEE 802.11 basic service set types.
    /// </summary>
    public enum Dot11BssType
    {
        /// <summary>
        /// An infrastructure basic service set (BSS).
        ///   <see cref="SafeNativeMethods.WlanQueryInterface" />.<see cref="WlanOpcode.CurrentConnection" />: The Wireless Extensions to the 802.11 API returns 0.XP SP2: Querying the current connection fails with the error ERROR_INVALID_PARAMETER (87).
        /// </summary>
        Infrastructure = 1,

        /// <summary>
        /// An independent BSS (IBSS).
        ///   <see cref="SafeNativeMethods.WlanQueryInterface" />.<see cref="WlanOpcode.CurrentConnection" />: The Wireless Extensions to the 802.11 API returns 1.Windows Vista: This value is not supported by the WLAN API.
        /// </summary>
        Independent = 2,

        /// <summary>
        /// Any BSS or IBSS.
        /// </summary>
        Any = 3,
    }
}
