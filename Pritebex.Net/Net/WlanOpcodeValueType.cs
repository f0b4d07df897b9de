namespace Pritebex.Net
{
    /// <summary>
    ///  The WLAN_OPCODE_VALUE_TYPE enumeration type defines the origins of opcode values.
    /// </summary>
    public enum WlanOpcodeValueType
    {
        /// <summary>
        /// The value is queried by calling <see cref="SafeNativeMethods.WlanQueryInterface" />.
        /// </summary>
        QueryOnly,

        /// <summary>
        /// The value is set by Group Policy.
        /// </summary>
        SetByGroupPolicy,

        /// <summary>
        ///  The value is set by the user.
        /// </summary>
        SetByUser,

        /// <summary>
        ///  The value is invalid.
        /// </summary>
        Invalid
    }
}
