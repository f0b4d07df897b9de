/*
 * Declares the interop surface for the Windows Native Wifi API in wlanapi.dll: enums whose numeric
 * values must match the native ones, sequential structs laid out field for field like the native
 * records, a callback delegate, and extern entry points that return Win32 error codes as uint. A
 * client handle comes from WlanOpenHandle and is passed as hClientHandle to the other calls until
 * WlanCloseHandle. Buffers that the service hands back through out IntPtr parameters are read with
 * Marshal.PtrToStructure, or with the two list constructors here, and are released with
 * WlanFreeMemory. The class holds no state.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Text;

namespace Pritebex.Net
{
    /// <summary>
    /// Internal and static, so these declarations can be used only inside this assembly and carry
    /// no instance data.
    /// </summary>
    internal static class SafeNativeMethods
    {

        /// <summary>
        /// Backed by uint because the IHV range runs from 0x80000000 to 0xffffffff, above
        /// int.MaxValue, and the native field is an unsigned 32-bit value.
        /// </summary>
        public enum DOT11_AUTH_ALGORITHM : uint
        {
            DOT11_AUTH_ALGO_80211_OPEN = 1,
            DOT11_AUTH_ALGO_80211_SHARED_KEY = 2,
            DOT11_AUTH_ALGO_WPA = 3,
            DOT11_AUTH_ALGO_WPA_PSK = 4,
            DOT11_AUTH_ALGO_WPA_NONE = 5,
            DOT11_AUTH_ALGO_RSNA = 6,
            DOT11_AUTH_ALGO_RSNA_PSK = 7,
            DOT11_AUTH_ALGO_IHV_START = 0x80000000,
            DOT11_AUTH_ALGO_IHV_END = 0xffffffff,
        }

        /// <summary>
        /// WPA_USE_GROUP and RSN_USE_GROUP share 0x100, so a received 0x100 cannot tell them apart
        /// and converting it to a name may yield either one.
        /// </summary>
        public enum DOT11_CIPHER_ALGORITHM : uint
        {
            DOT11_CIPHER_ALGO_NONE = 0x00,
            DOT11_CIPHER_ALGO_WEP40 = 0x01,
            DOT11_CIPHER_ALGO_TKIP = 0x02,
            DOT11_CIPHER_ALGO_CCMP = 0x04,
            DOT11_CIPHER_ALGO_WEP104 = 0x05,
            DOT11_CIPHER_ALGO_WPA_USE_GROUP = 0x100,
            DOT11_CIPHER_ALGO_RSN_USE_GROUP = 0x100,
            DOT11_CIPHER_ALGO_WEP = 0x101,
            DOT11_CIPHER_ALGO_IHV_START = 0x80000000,
            DOT11_CIPHER_ALGO_IHV_END = 0xffffffff,
        };

        /// <summary>
        /// Passed as dwClientVersion to WlanOpenHandle; the service reports the version it actually
        /// accepted through pdwNegotiatedVersion.
        /// </summary>
        public const uint WLAN_API_VERSION_2_0 = 0x00000002;
        /// <summary>
        /// The externs return these Win32 codes directly as uint, so results are compared against
        /// these constants and need no Marshal.GetLastWin32Error call.
        /// </summary>
        public const uint ERROR_SUCCESS = 0;
        public const uint ERROR_INVALID_HANDLE = 6;
        public const uint ERROR_INVALID_PARAMETER = 87;
        public const uint ERROR_INVALID_STATE = 5023;

        public enum DOT11_PHY_TYPE : uint
        {
            dot11_phy_type_unknown = 0,
            /// <summary>
            /// The alias shares 0 with unknown, so a phy type of 0 reads as either name.
            /// </summary>
            dot11_phy_type_any = dot11_phy_type_unknown,
            dot11_phy_type_fhss = 1,
            dot11_phy_type_dsss = 2,
            dot11_phy_type_irbaseband = 3,
            dot11_phy_type_ofdm = 4,
            dot11_phy_type_hrdsss = 5,
            dot11_phy_type_erp = 6,
            dot11_phy_type_ht = 7,
            dot11_phy_type_IHV_start = 0x80000000,
            dot11_phy_type_IHV_end = 0xffffffff
        }

        /// <summary>
        /// Values come from member position: unknown is 0, on is 1, off is 2, so reordering members
        /// changes what is sent and read.
        /// </summary>
        public enum DOT11_RADIO_STATE
        {
            dot11_radio_state_unknown,
            dot11_radio_state_on,
            dot11_radio_state_off
        }


        /// <summary>
        /// Implicit numbering starts at 0 with the start marker, so the real opcodes run 1 to 6 and
        /// end is 7.
        /// </summary>
        public enum WLAN_AUTOCONF_OPCODE
        {
            wlan_autoconf_opcode_start,
            wlan_autoconf_opcode_show_denied_networks,
            wlan_autoconf_opcode_power_setting,
            wlan_autoconf_opcode_only_use_gp_profiles_for_allowed_networks,
            wlan_autoconf_opcode_allow_explicit_creds,
            wlan_autoconf_opcode_block_period,
            wlan_autoconf_opcode_allow_virtual_station_extensibility,
            wlan_autoconf_opcode_end
        }

        /// <summary>
        /// Only the first value is explicit; the others follow it, so the peer change is 0x1001 and
        /// the radio change is 0x1002. These are compared with
        /// WLAN_NOTIFICATION_DATA.NotificationCode.
        /// </summary>
        public enum WLAN_HOSTED_NETWORK_NOTIFICATION_CODE
        {
            wlan_hosted_network_state_change = 0x00001000,
            wlan_hosted_network_peer_state_change,
            wlan_hosted_network_radio_state_change
        }

        /// <summary>
        /// Numbered 0 to 3 by position, and selects which record WlanHostedNetworkQueryProperty and
        /// WlanHostedNetworkSetProperty work on.
        /// </summary>
        public enum WLAN_HOSTED_NETWORK_OPCODE
        {
            wlan_hosted_network_opcode_connection_settings,
            wlan_hosted_network_opcode_security_settings,
            wlan_hosted_network_opcode_station_profile,
            wlan_hosted_network_opcode_enable
        }

        public enum WLAN_HOSTED_NETWORK_PEER_AUTH_STATE
        {
            wlan_hosted_network_peer_state_invalid,
            wlan_hosted_network_peer_state_authenticated
        }

        /// <summary>
        /// Reported through the pFailReason outputs and the state-change records, with success at
        /// 0; every later member's value depends on its position.
        /// </summary>
        public enum WLAN_HOSTED_NETWORK_REASON
        {
            wlan_hosted_network_reason_success,
            wlan_hosted_network_reason_unspecified,
            wlan_hosted_network_reason_bad_parameters,
            wlan_hosted_network_reason_service_shutting_down,
            wlan_hosted_network_reason_insufficient_resources,
            wlan_hosted_network_reason_elevation_required,
            wlan_hosted_network_reason_read_only,
            wlan_hosted_network_reason_persistence_failed,
            wlan_hosted_network_reason_crypt_error,
            wlan_hosted_network_reason_impersonation,
            wlan_hosted_network_reason_stop_before_start,
            wlan_hosted_network_reason_interface_available,
            wlan_hosted_network_reason_interface_unavailable,
            wlan_hosted_network_reason_miniport_stopped,
            wlan_hosted_network_reason_miniport_started,
            wlan_hosted_network_reason_incompatible_connection_started,
            wlan_hosted_network_reason_incompatible_connection_stopped,
            wlan_hosted_network_reason_user_action,
            wlan_hosted_network_reason_client_abort,
            wlan_hosted_network_reason_ap_start_failed,
            wlan_hosted_network_reason_peer_arrived,
            wlan_hosted_network_reason_peer_departed,
            wlan_hosted_network_reason_peer_timeout,
            wlan_hosted_network_reason_gp_denied,
            wlan_hosted_network_reason_service_unavailable,
            wlan_hosted_network_reason_device_change,
            wlan_hosted_network_reason_properties_change,
            wlan_hosted_network_reason_virtual_station_blocking_use,
            wlan_hosted_network_reason_service_available_on_virtual_station,
        }

        public enum WLAN_HOSTED_NETWORK_STATE
        {
            wlan_hosted_network_unavailable,
            wlan_hosted_network_idle,
            wlan_hosted_network_active
        }

        public enum WLAN_IHV_CONTROL_TYPE
        {
            wlan_ihv_control_type_service,
            wlan_ihv_control_type_driver
        }

        /// <summary>
        /// Numbered 0 to 7 by position, not_ready first and authenticating last.
        /// </summary>
        public enum WLAN_INTERFACE_STATE
        {
            wlan_interface_state_not_ready,
            wlan_interface_state_connected,
            wlan_interface_state_ad_hoc_network_formed,
            wlan_interface_state_disconnecting,
            wlan_interface_state_disconnected,
            wlan_interface_state_associating,
            wlan_interface_state_discovering,
            wlan_interface_state_authenticating
        }

        public enum WLAN_INTERFACE_TYPE
        {
            wlan_interface_type_emulated_802_11,
            wlan_interface_type_native_802_11,
            wlan_interface_type_invalid
        }

        /// <summary>
        /// Each explicit value restarts the count: autoconf_enabled is 1 and hosted_network_capable
        /// is 15, while after msm_start at 0x10000100, statistics is 0x10000101 and rssi is
        /// 0x10000102.
        /// </summary>
        public enum WLAN_INTF_OPCODE
        {
            wlan_intf_opcode_autoconf_start = 0x000000000,
            wlan_intf_opcode_autoconf_enabled,
            wlan_intf_opcode_background_scan_enabled,
            wlan_intf_opcode_media_streaming_mode,
            wlan_intf_opcode_radio_state,
            wlan_intf_opcode_bss_type,
            wlan_intf_opcode_interface_state,
            wlan_intf_opcode_current_connection,
            wlan_intf_opcode_channel_number,
            wlan_intf_opcode_supported_infrastructure_auth_cipher_pairs,
            wlan_intf_opcode_supported_adhoc_auth_cipher_pairs,
            wlan_intf_opcode_supported_country_or_region_string_list,
            wlan_intf_opcode_current_operation_mode,
            wlan_intf_opcode_supported_safe_mode,
            wlan_intf_opcode_certified_safe_mode,
            wlan_intf_opcode_hosted_network_capable,
            wlan_intf_opcode_autoconf_end = 0x0fffffff,
            wlan_intf_opcode_msm_start = 0x10000100,
            wlan_intf_opcode_statistics,
            wlan_intf_opcode_rssi,
            wlan_intf_opcode_msm_end = 0x1fffffff,
            wlan_intf_opcode_security_start = 0x20010000,
            wlan_intf_opcode_security_end = 0x2fffffff,
            wlan_intf_opcode_ihv_start = 0x30000000,
            wlan_intf_opcode_ihv_end = 0x3fffffff
        }

        public enum WLAN_OPCODE_VALUE_TYPE
        {
            wlan_opcode_value_type_query_only,
            wlan_opcode_value_type_set_by_group_policy,
            wlan_opcode_value_type_set_by_user,
            wlan_opcode_value_type_invalid
        }

        /// <summary>
        /// Sets the fixed length of the per-phy arrays in WLAN_RADIO_STATE;
        /// WLAN_INTERFACE_CAPABILITY uses the same count as a literal 64.
        /// </summary>
        public const int WLAN_MAX_PHY_INDEX = 64;

        /// <summary>
        /// The SSID bytes always occupy 32 bytes inline after the 4-byte length, 36 bytes in all,
        /// and uSSIDLength says how many of those 32 bytes are meaningful.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct DOT11_SSID
        {
            public int uSSIDLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] ucSSID; //max length 32 bytes
        }


        /// <summary>
        /// Three 4-byte enums in this order, read from a notification payload; changing their order
        /// would shift every field that follows.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WLAN_HOSTED_NETWORK_STATE_CHANGE
        {
            public WLAN_HOSTED_NETWORK_STATE OldState;
            public WLAN_HOSTED_NETWORK_STATE NewState;
            public WLAN_HOSTED_NETWORK_REASON StateChangeReason;
        }

        /// <summary>
        /// Embeds the MAC address by value, so its marshalled size sets the offset of
        /// PeerAuthState.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WLAN_HOSTED_NETWORK_PEER_STATE
        {
            public Dot11MacAddress PeerMacAddress;
            public WLAN_HOSTED_NETWORK_PEER_AUTH_STATE PeerAuthState;
        }

        /// <summary>
        /// Two peer records followed by the reason, matching the peer-change notification payload.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WLAN_HOSTED_NETWORK_DATA_PEER_STATE_CHANGE
        {
            public WLAN_HOSTED_NETWORK_PEER_STATE OldState;
            public WLAN_HOSTED_NETWORK_PEER_STATE NewState;
            public WLAN_HOSTED_NETWORK_REASON PeerStateChangeReason;
        }

        /// <summary>
        /// Exchanged through the connection-settings opcode: the 36-byte SSID, then the peer limit.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WLAN_HOSTED_NETWORK_CONNECTION_SETTINGS
        {
            public DOT11_SSID hostedNetworkSSID;
            public uint dwMaxNumberOfPeers;
        }

        /// <summary>
        /// Exchanged through the security-settings opcode as an authentication and cipher pair of
        /// two uint-backed enums.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WLAN_HOSTED_NETWORK_SECURITY_SETTINGS
        {
            public DOT11_AUTH_ALGORITHM dot11AuthAlgo;
            public DOT11_CIPHER_ALGORITHM dot11CipherAlgo;
        }

        /// <summary>
        /// Nested inline in WLAN_CONNECTION_ATTRIBUTES, so its field order and sizes fix the
        /// offsets of everything after it there.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WLAN_ASSOCIATION_ATTRIBUTES
        {
            public DOT11_SSID dot11Ssid;
            public Dot11BssType dot11BssType;
            public Dot11MacAddress dot11Bssid;
            public DOT11_PHY_TYPE dot11PhyType;
            public uint uDot11PhyIndex;
            public uint wlanSignalQuality;
            public uint ulRxRate;
            public uint ulTxRate;
        }

        /// <summary>
        /// UnmanagedType.Bool marshals each flag as a 4-byte Win32 BOOL, which keeps the two
        /// algorithm fields at offsets 8 and 12.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WLAN_SECURITY_ATTRIBUTES
        {
            [MarshalAs(UnmanagedType.Bool)]
            public bool bSecurityEnabled;
            [MarshalAs(UnmanagedType.Bool)]
            public bool bOneXEnabled;
            public DOT11_AUTH_ALGORITHM dot11AuthAlgorithm;
            public DOT11_CIPHER_ALGORITHM dot11CipherAlgorithm;
        }

        /// <summary>
        /// With CharSet.Unicode the profile name is 256 UTF-16 characters, 512 bytes inline,
        /// between the mode field and the association record.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct WLAN_CONNECTION_ATTRIBUTES
        {
            public WLAN_INTERFACE_STATE isState;
            public uint wlanConnectionMode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string strProfileName;
            public WLAN_ASSOCIATION_ATTRIBUTES wlanAssociationAttributes;
            public WLAN_SECURITY_ATTRIBUTES wlanSecurityAttributes;
        }

        /// <summary>
        /// Marshals to 16 + 512 + 4 = 532 bytes; that marshalled size is the stride the list
        /// constructor uses to step from one entry to the next.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct WLAN_INTERFACE_INFO
        {
            public Guid InterfaceGuid;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string strInterfaceDescription;
            public WLAN_INTERFACE_STATE isState;
        }


        /// <summary>
        /// Built by hand from a native pointer rather than marshalled whole, because the native
        /// list has a variable number of entries after its header.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WLAN_INTERFACE_INFO_LIST
        {
            public int dwNumberofItems;
            public int dwIndex;
            public WLAN_INTERFACE_INFO[] InterfaceInfo;

            /// <summary>
            /// Reads the count at offset 0 and the index at offset 4, then copies each entry from
            /// offset 8 onward; for a count of 2, entries come from pList+8 and pList+540. The
            /// pointer is not freed here, so the caller still owns it.
            /// </summary>
            [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
            internal WLAN_INTERFACE_INFO_LIST(IntPtr pList)
            {
                this.dwNumberofItems = Marshal.ReadInt32(pList, 0);
                this.dwIndex = Marshal.ReadInt32(pList, 4);

                // The array length follows the native count, so a count of 0 gives an empty array
                // and the loop does not run.
                this.InterfaceInfo = new WLAN_INTERFACE_INFO[this.dwNumberofItems];

                int structSize = Marshal.SizeOf(typeof(WLAN_INTERFACE_INFO));

                // Skips the two 4-byte header fields to reach the first entry.
                IntPtr pInterfaceInfo = new IntPtr(pList.ToInt64() + sizeof(int) * 2);
                for (int i = 0; i < this.dwNumberofItems; i++)
                {
                    WLAN_INTERFACE_INFO interfaceInfo =
                        (WLAN_INTERFACE_INFO)Marshal.PtrToStructure(pInterfaceInfo,
                        typeof(WLAN_INTERFACE_INFO));
                    this.InterfaceInfo[i] = interfaceInfo;

                    // Advances by the marshalled size rather than the managed size, since the
                    // native buffer is packed in that layout.
                    pInterfaceInfo = new IntPtr(pInterfaceInfo.ToInt64() + structSize);
                }
            }

        };

        /// <summary>
        /// The phy array always marshals as 64 entries, and only the first dwNumberOfSupportedPhys
        /// of them carry data.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WLAN_INTERFACE_CAPABILITY
        {
            public WLAN_INTERFACE_TYPE interfaceType;
            [MarshalAs(UnmanagedType.Bool)]
            public bool bDot11DSupported;
            public UInt32 dwMaxDesiredSsidListSize;
            public UInt32 dwMaxDesiredBssidListSize;
            public UInt32 dwNumberOfSupportedPhys;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public DOT11_PHY_TYPE[] dot11PhyTypes;

        };


        /// <summary>
        /// Three 4-byte fields, 12 bytes per entry, which is the stride used by the
        /// WLAN_RADIO_STATE constructor.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WLAN_PHY_RADIO_STATE
        {
            public UInt32 dwPhyIndex;
            public DOT11_RADIO_STATE dot11SoftwareRadioState;
            public DOT11_RADIO_STATE dot11HardwareRadioState;
        };

        /// <summary>
        /// Its fixed-size layout is 4 + 64 × 12 = 772 bytes, while the constructor builds an array
        /// only as long as the native count.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WLAN_RADIO_STATE
        {
            public uint dwNumberOfPhys;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = WLAN_MAX_PHY_INDEX)]
            public WLAN_PHY_RADIO_STATE[] PhyRadioState;

            /// <summary>
            /// Copies dwNumberOfPhys entries from the buffer; with a count of 2, entries are read
            /// at pRadioState+4 and pRadioState+16. The buffer is not freed here.
            /// </summary>
            [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
            internal WLAN_RADIO_STATE(IntPtr pRadioState)
            {
                // The count is read as a signed 32-bit value and cast to uint before sizing the
                // array.
                this.dwNumberOfPhys = (uint)Marshal.ReadInt32(pRadioState, 0);
                this.PhyRadioState = new WLAN_PHY_RADIO_STATE[dwNumberOfPhys];

                int structSize = Marshal.SizeOf(typeof(WLAN_PHY_RADIO_STATE));

                // The radio-state header is a 4-byte count, and the array that follows starts right
                // at offset 4: every field is a 4-byte DWORD or enum, so there is no padding.
                IntPtr pPhyRadioState = new IntPtr(pRadioState.ToInt64() + 4);

                for (int i = 0; i < dwNumberOfPhys; i++)
                {
                    WLAN_PHY_RADIO_STATE PhyRadioState =
                        (WLAN_PHY_RADIO_STATE)Marshal.PtrToStructure(pPhyRadioState,
                        typeof(WLAN_PHY_RADIO_STATE));

                    this.PhyRadioState[i] = PhyRadioState;

                    pPhyRadioState = new IntPtr(pPhyRadioState.ToInt64() + structSize);
                }
            }
        }

        /// <summary>
        /// Sequential layout inserts any padding that pointer alignment needs before pData. pData
        /// points to dwDataSize bytes whose record type depends on NotificationCode, such as
        /// WLAN_HOSTED_NETWORK_STATE_CHANGE for 0x1000.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WLAN_NOTIFICATION_DATA
        {
            public int NotificationSource;
            public int NotificationCode;
            public Guid InterfaceGuid;
            public int dwDataSize;
            public IntPtr pData;
        }

        /// <summary>
        /// StdCall matches the native callback convention. The delegate passed to
        /// WlanRegisterNotification must stay referenced on the managed side while it is
        /// registered, since a collected delegate leaves the native side calling a dead thunk.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void WlanNotificationHandler([In]ref WLAN_NOTIFICATION_DATA data,
        [In]IntPtr context);

        /// <summary>
        /// On success phClientHandle holds the handle that every other call takes as hClientHandle;
        /// the uint result is the error code.
        /// </summary>
        [DllImport("wlanapi.dll", SetLastError = true)]
        public static extern uint WlanOpenHandle([In] uint dwClientVersion, [In] IntPtr pReserved,
        out uint pdwNegotiatedVersion, out IntPtr phClientHandle);

        /// <summary>
        /// Ends the session for a handle from WlanOpenHandle; the handle must not be used after
        /// this call.
        /// </summary>
        [DllImport("wlanapi.dll", SetLastError = true)]
        public static extern uint WlanCloseHandle([In] IntPtr hClientHandle, [In] IntPtr pReserved);

        /// <summary>
        /// dwNotifSource selects which sources are delivered; pdwPrevNotifSource is an IntPtr so
        /// IntPtr.Zero can be passed when the previous sources are not wanted.
        /// </summary>
        [DllImport("wlanapi.dll", SetLastError = true)]
        public static extern uint WlanRegisterNotification([In] IntPtr hClientHandle,
        [In] int dwNotifSource, [In] bool bIgnoreDuplicate,
        [In, Optional] WlanNotificationHandler funcCallback, [In, Optional] IntPtr pCallbackContext,
        [In] IntPtr pReserved, [Out,Optional]IntPtr pdwPrevNotifSource);

        /// <summary>
        /// OpCode selects which autoconf setting is read, and pdwDataSize receives the byte size of
        /// the data returned for it.
        /// </summary>
        [DllImport("wlanapi.dll", SetLastError = true)]
        public static extern uint WlanQueryAutoConfigParameter([In] IntPtr hClientHandle,
        [In] WLAN_AUTOCONF_OPCODE OpCode, [In] IntPtr pReserved, out UInt32 pdwDataSize,[Out] IntPtr ppData,
        [Optional]out WLAN_OPCODE_VALUE_TYPE pWlanOpcodeValueType);


        /// <summary>
        /// pData points to dwDataSize bytes that the caller owns for the duration of the call.
        /// </summary>
        [DllImport("wlanapi.dll", SetLastError = true)]
        public static extern uint WlanSetAutoConfigParameter([In] IntPtr hClientHandle,
        [In] WLAN_AUTOCONF_OPCODE OpCode, [In] uint dwDataSize, [In] IntPtr pData,
        [In] IntPtr pReserved);

    /// <summary>
    /// Allocates from the same heap that WlanFreeMemory releases; buffers from this call and from
    /// the query and enum calls are released only with WlanFreeMemory.
    /// </summary>
    [DllImport("wlanapi.dll", SetLastError = true)]
        public static extern IntPtr WlanAllocateMemory([In] uint dwMemorySize);
    
    [DllImport("wlanapi.dll", SetLastError = true)]
        public static extern void WlanFreeMemory([In] IntPtr pmemory);

        /// <summary>
        /// The native side writes the text into the caller's buffer of dwBufferSize characters,
        /// which the StringBuilder carries back to the caller.
        /// </summary>
        [DllImport("wlanapi.dll")]
        public static extern uint WlanReasonCodeToString([In] UInt32 dwReasonCode,
        [In] UInt32 dwBufferSize, [MarshalAs(UnmanagedType.LPWStr), Out] StringBuilder pStringBuffer,
        [In] IntPtr pReserved);

        /// <summary>
        /// The returned list is read with the WLAN_INTERFACE_INFO_LIST constructor and then
        /// released with WlanFreeMemory.
        /// </summary>
        [DllImport("wlanapi.dll", SetLastError = true)]
        public static extern uint WlanEnumInterfaces([In] IntPtr hClientHandle,
        [In] IntPtr pReserved,
        out IntPtr ppInterfaceList);

        /// <summary>
        /// ppCapability is allocated by the service. It is read as a WLAN_INTERFACE_CAPABILITY
        /// with Marshal.PtrToStructure and then released with WlanFreeMemory.
        /// </summary>
        [DllImport("wlanapi.dll", SetLastError = true)]
        public static extern uint WlanGetInterfaceCapability([In] IntPtr hClientHandle,
        [In] ref Guid pInterfaceGuid,
        [In] IntPtr pReserved,
        out IntPtr ppCapability);

        /// <summary>
        /// The opcode decides the payload: radio_state data can be read with the WLAN_RADIO_STATE
        /// constructor, and current_connection data as WLAN_CONNECTION_ATTRIBUTES. ppData is
        /// released with WlanFreeMemory.
        /// </summary>
        [DllImport("wlanapi.dll", SetLastError = true)]
        public static extern uint WlanQueryInterface(
        [In] IntPtr hClientHandle, [In] ref Guid pInterfaceGuid, [In] WLAN_INTF_OPCODE OpCode,
        [In] IntPtr pReserved, out uint pdwDataSize, out IntPtr ppData,[Optional]
        out WLAN_OPCODE_VALUE_TYPE pWlanOpcodeValueType);


        /// <summary>
        /// pData holds dwDataSize bytes in the format that OpCode calls for, and stays owned by the
        /// caller.
        /// </summary>
        [DllImport("wlanapi.dll", SetLastError = true)]
        public static extern uint WlanSetInterface([In] IntPtr hClientHandle,
        [In] ref Guid pInterfaceGuid, [In] WLAN_INTF_OPCODE OpCode, [In] UInt32 dwDataSize,
        [In] IntPtr pData, [In] IntPtr pReserved);

        /// <summary>
        /// Passes the caller's input and output buffers with their sizes to the vendor extension,
        /// and pdwBytesReturned reports how much of the output buffer was filled.
        /// </summary>
        [DllImport("wlanapi.dll", SetLastError = true)]
        public static extern uint WlanIhvControl([In] IntPtr hClientHandle,
        [In] ref Guid pInterfaceGuid,
        [In] WLAN_IHV_CONTROL_TYPE Type, [In] UInt32 dwInBufferSize,
        [In] IntPtr pInBuffer, [In] UInt32 dwOutBufferSize, [In, Out, Optional]IntPtr pOutBuffer,
        out uint pdwBytesReturned);

        /// <summary>
        /// Like the other hosted-network calls, it reports why a failure happened through
        /// pFailReason as well as through the returned error code.
        /// </summary>
        [DllImport("wlanapi.dll", SetLastError = true)]
        public static extern uint WlanHostedNetworkInitSettings([In] IntPtr hClientHandle,
        [Optional] out WLAN_HOSTED_NETWORK_REASON pFailReason, [In] IntPtr pReserved);

        /// <summary>
        /// The status record is allocated by the service and released with WlanFreeMemory once
        /// read.
        /// </summary>
        [DllImport("wlanapi.dll", SetLastError = true)]
        public static extern uint WlanHostedNetworkQueryStatus([In] IntPtr hClientHandle,
        out IntPtr ppWlanHostedNetworkStatus, [In] IntPtr pReserved);

        /// <summary>
        /// ppvData points to the record for OpCode, for example
        /// WLAN_HOSTED_NETWORK_CONNECTION_SETTINGS or WLAN_HOSTED_NETWORK_SECURITY_SETTINGS. The
        /// value type comes back as a raw UInt32 and is compared after casting to
        /// WLAN_OPCODE_VALUE_TYPE.
        /// </summary>
        [DllImport("wlanapi.dll", SetLastError = true)]
        public static extern uint WlanHostedNetworkQueryProperty([In] IntPtr hClientHandle,
        [In] WLAN_HOSTED_NETWORK_OPCODE OpCode, out int dwDataSize, out IntPtr ppvData,
        out UInt32 pWlanOpcodeValueType, [In] IntPtr pReserved);


        /// <summary>
        /// pvData is a caller-owned buffer of dwDataSize bytes holding the record that OpCode
        /// names.
        /// </summary>
        [DllImport("wlanapi.dll", SetLastError = true)]
        public static extern uint WlanHostedNetworkSetProperty([In] IntPtr hClientHandle,
        [In] WLAN_HOSTED_NETWORK_OPCODE OpCode, [In] int dwDataSize,
        [In] IntPtr pvData,
        [Optional]out WLAN_HOSTED_NETWORK_REASON pFailReason,
        [In] IntPtr pReserved);

        /// <summary>
        /// The two flags marshal as 4-byte BOOLs by default. ppucKeyData points to pdwKeyLength
        /// bytes from the service, which are released with WlanFreeMemory.
        /// </summary>
        [DllImport("wlanapi.dll", SetLastError = true)]
        public static extern uint WlanHostedNetworkQuerySecondaryKey(
        [In] IntPtr hClientHandle,
        out int pdwKeyLength, out IntPtr ppucKeyData,
        out bool pbIsPassPhrase, out bool pbPersistent,
        [Optional] out WLAN_HOSTED_NETWORK_REASON pFailReason,
        [In] IntPtr pvReserved);

        /// <summary>
        /// Despite their names, the key length and key pointer are passed by value, and the pointer
        /// refers to a caller-owned buffer of that many bytes.
        /// </summary>
        [DllImport("wlanapi.dll", SetLastError = true)]
        public static extern uint WlanHostedNetworkSetSecondaryKey(
        [In] IntPtr hClientHandle,
        [In] int pdwKeyLength, [In] IntPtr ppucKeyData,
        [In] bool pbIsPassPhrase, [In] bool pbPersistent,
        [Optional] out WLAN_HOSTED_NETWORK_REASON pFailReason,
        [In] IntPtr pvReserved);

        /// <summary>
        /// Each of the start and stop entry points below takes only the handle and returns its
        /// failure reason through pFailReason.
        /// </summary>
        [DllImport("wlanapi.dll", SetLastError = true)]
        public static extern uint WlanHostedNetworkStartUsing([In] IntPtr hClientHandle,
        [Optional]out WLAN_HOSTED_NETWORK_REASON pFailReason, [In] IntPtr pReserved);

        [DllImport("wlanapi.dll", SetLastError = true)]
        public static extern uint WlanHostedNetworkStopUsing([In] IntPtr hClientHandle,
        [Optional] out WLAN_HOSTED_NETWORK_REASON pFailReason, [In] IntPtr pReserved);

        [DllImport("wlanapi.dll", SetLastError = true)]
        public static extern uint WlanHostedNetworkForceStart([In] IntPtr hClientHandle,
        [Optional]out WLAN_HOSTED_NETWORK_REASON pFailReason, [In] IntPtr pReserved);

        [DllImport("wlanapi.dll", SetLastError = true)]
        public static extern uint WlanHostedNetworkForceStop([In] IntPtr hClientHandle,
        [Optional] out WLAN_HOSTED_NETWORK_REASON pFailReason, [In] IntPtr pReserved);
    }
}
