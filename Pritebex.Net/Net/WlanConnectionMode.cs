namespace Pritebex.Net
{
    /// <summary>
    /// The WLAN_CONNECTION_MODE enumeration type defines how a profile is used to make a connection.
    /// </summary>
    public enum WlanConnectionMode
    {
        /// <summary>
        /// A profile will be used to make a connection.
        /// </summary>
        /// <remarks>
        /// This value is not supported until Windows Vista with SP1 and Windows Server 2008.
        ///   <see cref="SafeNativeMethods.WlanConnect" />: This value is not supported. <see cref="SafeNativeMethods.WlanConnect" /> does not support making ad hoc network connections and will return ERROR_NOT_SUPPORTED (50). <see cref="SafeNativeMethods.WlanConnect" /> requires the calling application has read access permission to the specified profile. 
        ///   <see cref="SafeNativeMethods.WlanQueryInterface" />.<see cref="WlanOpcode.CurrentConnection" />: Windows Server 2003 with SP1, Windows XP with SP2, and Windows XP with SP3: The current connection mode is not returned.
        /// </remarks>
        profile,

        /// <summary>
        /// A temporary profile will be used to make a connection.
        /// </summary>
        /// <remarks>
        /// This value is not supported until Windows Vista with SP1 and Windows Server 2008.
        ///   <see cref="SafeNativeMethods.WlanConnect" />: Windows XP with SP2, Windows XP with SP3, Windows Server 2003 with SP1, and Windows Server 2003: This value is not supported.
        ///   <see cref="SafeNativeMethods.WlanQueryInterface" />.<see cref="WlanOpcode.CurrentConnection" />: Windows Server 2003 with SP1, Windows XP with SP2, and Windows XP with SP3: The current connection mode is not returned.
        /// </remarks>
        temporary_profile,

        /// <summary>
        /// A profile whose security attributes are already known will be used to make a connection. 
        /// </summary>
        /// <remarks>
        /// All the information that is needed is passed as connection parameters. No profile information is passed and none is created.
        /// This value is not supported until Windows Vista with SP1 and Windows Server 2008.
        /// </remarks>
        discovery_secure,

        /// <summary>
        /// A profile whose security attributes are unknown will be used to make a connection.
        /// </summary>
        /// <remarks>
        /// All the information that is needed is passed as connection parameters. No profile information is passed and none is created.
        /// This value is not supported until Windows Vista with SP1 and Windows Server 2008.
        ///   <see cref="SafeNativeMethods.WlanConnect" />: Windows XP with SP2, Windows XP with SP3, Windows Server 2003 with SP1, and Windows Server 2003: This value is not supported.
        ///   <see cref="SafeNativeMethods.WlanQueryInterface" />.<see cref="WlanOpcode.CurrentConnection" />: Windows Server 2003 with SP1, Windows XP with SP2, and Windows XP with SP3: The current connection mode is not returned.
        /// </remarks>
        discovery_unsecure,

        /// <summary>
        /// A profile will be implicitly used that is defined by auto-configuration.
        /// </summary>
        /// <remarks>
        /// This value will never be returned by WlanQueryInterface with the opcode WlanOpcode.CurrentConnection. <see cref="SafeNativeMethods.WlanConnect" /> does not support this value and will return an error.
        /// This value is not supported until Windows Vista with SP1 and Windows Server 2008.
        /// </remarks>
        auto,

        /// <summary>
        /// An invalid value was specified.
        /// </summary>
        /// <remarks>
        /// This value is not supported until Windows Vista with SP1 and Windows Server 2008.
        /// </remarks>
        invalid
    }
}
