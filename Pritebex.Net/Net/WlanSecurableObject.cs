namespace Pritebex.Net
{
    /// <summary>
    /// Defines the securable objects whose access permissions can be queried or set. The granted permissions are described by <see cref="WlanGrantedAccess" />.
    /// </summary>
    public enum WlanSecurableObject
    {
        /// <summary>
        /// Indicates a SAFE_SECURABLE_OBJECT that contains a list of SSIDs that are allowed on ad hoc networks.
        /// </summary>
        PermitList,

        /// <summary>
        /// Indicates a SAFE_SECURABLE_OBJECT that contains a list of SSIDs that are denied on ad hoc networks.
        /// </summary>
        DenyList,

        /// <summary>
        /// Indicates a SAFE_SECURABLE_OBJECT that contains a Boolean that specifies whether an ad hoc network profile can be created. In all Windows operating systems before Windows Vista, if an ad hoc network is discovered and the configuration is not available, the WLAN AutoConfig service automatically creates a profile to connect and store the configuration. On Windows Vista, the behavior can be changed to not allow creation of a profile. Instead, the configuration is stored by the client during the scope of a connection and is not permanently written to a profile.
        /// </summary>
        AcEnabled,

        /// <summary>
        /// Indicates a SAFE_SECURABLE_OBJECT that contains a Boolean that specifies whether to allow the WLAN AutoConfig service to perform background scan to select a preferred basic service set (BSS).
        /// </summary>
        BcScanEnabled,

        /// <summary>
        /// Indicates a SAFE_SECURABLE_OBJECT that contains a DOT11 BSS type. This type defines the basic service set that the WLAN AutoConfig service assumes whenever it auto-creates a profile.
        /// </summary>
        BssType,

        /// <summary>
        /// Indicates a SAFE_SECURABLE_OBJECT that contains a Boolean that indicates whether service-set identifiers (SSIDs) that are marked as deny list will be visible to all users.
        /// </summary>
        ShowDenied,

        /// <summary>
        /// Indicates a SAFE_SECURABLE_OBJECT that contains interface properties for the WLAN_INTF_OPCODE.
        /// </summary>
        InterfaceProperties,

        /// <summary>
        /// Indicates a SAFE_SECURABLE_OBJECT that allows an independent hardware vendor (IHV) to define its own control management paradigm. An example this paradigm is security.
        /// </summary>
        IhvControl,

        /// <summary>
        /// Indicates a SAFE_SECURABLE_OBJECT that controls the order in which the profiles from the all user store are applied.
        /// </summary>
        AllUseProfilesOrder,

        /// <summary>
        /// Indicates a SAFE_SECURABLE_OBJECT that contains a Boolean that specifies if a new all user profile can be added by using WlanSetProfile.
        /// </summary>
        AddNewAllUserProfiles,

        /// <summary>
        /// Indicates a SAFE_SECURABLE_OBJECT that contains a Boolean that specifies if a new per user profile can be added by using WlanSetProfile.
        /// </summary>
        AddNewPerUserProfiles,

        /// <summary>
        /// Indicates a SAFE_SECURABLE_OBJECT that contains a Boolean that specifies the state of the media streaming mode of the driver. When the state is enabled, the driver will ensure better media streaming setting for the data of connection.
        /// </summary>
        MediaStreamingModeEnabled,

        /// <summary>
        /// Indicates a SAFE_SECURABLE_OBJECT that contains the current operation mode of the native wifi module. The value of this object must be of type WLAN_OPERATION_MODE and it can have the following enum values: wlan_operation_mode_extensible_station, wlan_operation_mode_wfd_device, and wlan_operation_mode_wfd_group. Windows Vista and Windows Vista with SP1: Wlan_operation_mode_wfd_device and wlan_operation_mode_wfd_group are not supported.
        /// </summary>
        CurrentOperationMode,

        /// <summary>
        /// An SAFE_SECURABLE_OBJECT that controls whether secured keys can be retrieved in plain text.
        /// </summary>
        GetPlainTextKey,

        /// <summary>
        /// An SAFE_SECURABLE_OBJECT that controls elevated access to the hosted network.
        /// </summary>
        HostedNetworkElevatedAccess,

        /// <summary>
        /// An SAFE_SECURABLE_OBJECT that controls the virtual station extensibility.
        /// </summary>
        VirtualStationExtensibility,

        /// <summary>
        /// An SAFE_SECURABLE_OBJECT that controls elevated access to Wi-Fi Direct.
        /// </summary>
        WfdElevatedAccess,
    }
}
