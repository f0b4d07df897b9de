#pragma warning disable 1591
using System;
using System.Runtime.InteropServices;
using Pritebex.Net;
using System.Text;
using Microsoft.Win32;
using System.Security.Permissions;

namespace Pritebex.Net
{
	/// <summary>
	/// This class defines a aggregation of the u_char type defined in IEEE 802.11 IOCTLs.
	/// </summary>
	public struct Dot11MacAddress
	{
		/// <summary>
		/// Eight byte fields are declared, but Format prints only byte0 to byte5; byte6 and byte7
		/// are ignored when printing.
		/// </summary>
		public byte byte0;
		public byte byte1;
		public byte byte2;
		public byte byte3;
		public byte byte4;
		public byte byte5;
		public byte byte6;
		public byte byte7;

		/// <summary>
		/// Returns the string representation of the mac address.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return this.Format("-");
		}

		/// <summary>
		/// Formats the WLAN mac address into s string using the specified separator.
		/// </summary>
		/// <param name="split">The separator to be used between each byte.</param>
		/// <returns></returns>
		/// <example>
		/// Dot11MacAddress mac = new Dot11MacAddress();
		/// mac.byte0=0x00;mac.byte1=0xAB;mac.byte2=0x19;mac.byte3=0xC5;mac.byte4=0xEF;mac.byte5=0x2D;
		/// Console.WriteLine(mac.Format(":")); // result in: 00:AB:19:C5:EF:2D
		/// </example>
		public string Format(string split)
		{
			// For example, bytes 00 AB 19 C5 EF 2D with ":" give "00:ab:19:c5:ef:2d"; the x2
			// format writes lowercase hex digits.
			string mac = string.Format(@"{0:x2}{1}{2:x2}{3}{4:x2}{5}{6:x2}{7}{8:x2}{9}{10:x2}", 
				this.byte0 & 0xff, split, this.byte1 & 0xff, split, this.byte2 & 0xff, split, this.byte3 & 0xff, 
				split, this.byte4 & 0xff, split, this.byte5 & 0xff);
			return mac;
		}
	}

    public class WlanNotificationEventArgs : EventArgs
    {
        internal WlanNotificationEventArgs(SafeNativeMethods.WLAN_NOTIFICATION_DATA notificationData)
        {
            // Every field is copied from the native structure, but Data is a raw pointer into
            // memory owned by the service, and it is only useful while the callback runs.
            this.Source = (WlanNotificationSource)notificationData.NotificationSource;
            this.Code = notificationData.NotificationCode;
            this.InterfaceId = notificationData.InterfaceGuid;
            this.DataSize = notificationData.dwDataSize;
            this.Data = notificationData.pData;
        }

        /// <summary>
        /// The notification source.
        /// </summary>
        public WlanNotificationSource Source { get; private set; }
        /// <summary>
        /// The notification code.
        /// </summary>
        public int Code { get; private set; }
        /// <summary>
        /// The unique identifier potentially associated with the notification.
        /// If this information is not available the value will be set Guid.Empty.
        /// </summary>
        public Guid InterfaceId { get; private set; }

        public int DataSize { get; private set; }
        /// <summary>
        /// The data of the notification.
        /// </summary>
        public IntPtr Data { get; private set; }
    }

    /// <summary>
    /// This class contains the adapter information
    /// </summary>
    public class WlanAdapterInformation
    {
        /// <summary>
        /// The device identifier.
        /// </summary>
        public Guid Id { get; internal set; }

        /// <summary>
        /// The description.
        /// </summary>
        public string Description { get; internal set; }

        /// <summary>
        /// The state of adapter.
        /// </summary>
        public WlanAdapterState State { get; internal set; }

        /// <summary>
        /// Retrieves a value indicating whether the adapter is VWifi supported.
        /// </summary>
        public bool IsSupported
        {
            get
            {
                // Without a description or with an empty id, no registry lookup is attempted and
                // the adapter counts as unsupported.
                if (string.IsNullOrEmpty(Description) || Id == Guid.Empty)
                    return false;

                // These are hardware ID prefixes, matched case-insensitively against the start of
                // the adapter's MatchingDeviceId value.
                string[] productIDs = new string[] { @"pci\ven_168c", @"usb\vid_0cf3", @"sd\vid_0271" };
                bool isSupported = false;
                // The "B" format puts the GUID in braces, which matches how NetCfgInstanceId
                // values are written in the registry.
                string strId = this.Id.ToString("B");

                try
                {
                    using (RegistryKey adapterKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Class\{4D36E972-E325-11CE-BFC1-08002BE10318}"))
                    {
                        // If the class key cannot be opened, adapterKey is null; the exception
                        // that follows is caught below, and the adapter counts as unsupported.
                        string[] names = adapterKey.GetSubKeyNames();
                        foreach (string name in names)
                        {
                            using (RegistryKey skey = adapterKey.OpenSubKey(name))
                            {
                                string netCfgInstanceId = skey.GetValue("NetCfgInstanceId") as string;
                                if (string.Compare(netCfgInstanceId, strId, StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    string deviceId = skey.GetValue("MatchingDeviceId") as string;
                                    // Only the first instance with a matching id is checked; the
                                    // loop stops there whether its device id matches a prefix or
                                    // not.
                                    if (Array.FindIndex(productIDs, (string s) => { return string.Compare(s, 0, deviceId, 0, s.Length, StringComparison.OrdinalIgnoreCase) == 0; }) >= 0)
                                    {
                                        isSupported = true;
                                        break;
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }

                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Registry errors such as missing keys or denied access are only traced, and
                    // the property returns false.
                    System.Diagnostics.Trace.WriteLine(e);
                }

                return isSupported;
            }
        }
    }

    public class WlanHostedNetworkConnectionSettings
    {
        internal WlanHostedNetworkConnectionSettings(SafeNativeMethods.DOT11_SSID ssid, uint maxNumberOfPeers)
        {
            this.Ssid = ssid.ucSSID;
            this.SsidLength = ssid.uSSIDLength;
            this.MaxNumberOfPeers = maxNumberOfPeers;
        }

        public WlanHostedNetworkConnectionSettings(string friendlySsid, uint maxNumberOfPeers)
        {
            this.FriendlySsid = friendlySsid;
            this.MaxNumberOfPeers = maxNumberOfPeers;
        }

        public string FriendlySsid
        {
            get
            {
                if (this.Ssid == null)
                    return null;
                // Only the first SsidLength bytes are decoded, so the zero padding in the 32-byte
                // buffer does not become part of the name.
                return Encoding.UTF8.GetString(Ssid, 0, SsidLength);
            }
            set
            {
                if (value != null)
                {
                    // The buffer is always 32 bytes, the size of the native SSID field; a name
                    // longer than 32 UTF-8 bytes makes the copy below throw.
                    this.Ssid = new byte[32];
                    byte[] ssidBytes = Encoding.UTF8.GetBytes(value);
                    Array.Copy(ssidBytes, this.Ssid, ssidBytes.Length);
                    this.SsidLength = ssidBytes.Length;
                }
                else
                {
                    // SsidLength is left unchanged here; FriendlySsid still returns null because
                    // Ssid is null.
                    this.Ssid = null;
                }
            }
        }

        /// <summary>
        /// It's AP's ssid which app set by calling the API.
        /// </summary>
        public byte[] Ssid { get; private set; }
        /// <summary>
        /// The length of the SSID sectionof current AP connection.
        /// </summary>
        public int SsidLength { get; private set; }
        /// <summary>
        /// The max allowed connections of the wlan adapter hosted network.
        /// </summary>
        public uint MaxNumberOfPeers { get; set; }

    }

    public class WlanHostedNetworkSecondaryKey
    {
        /// <summary>
        /// Creates an instance of HostedNetworkSecondaryKey class.
        /// </summary>
        /// <param name="keyData">
        ///     <para><see cref="System.String"/> KeyData shall contain security key data up to 256 characters. 
        ///     All 8 characters are valid. If a passphrase is specified for the key, the length of the passphrase must be between 8 and 63 characters.</para>
        /// </param>
        /// <param name="isPassphrase">
        ///     Indicates whether the KeyData member contains a passphrase.
        ///     <para><see cref="System.Boolean"/> value true, if KeyData contains a passphrase that must be converted into pairwise master key (PMK) before use.</para>
        ///     <para><see cref="System.Boolean"/> value false, if KeyData contains a PMK that is ready to use.</para> 
        /// </param>
        public WlanHostedNetworkSecondaryKey(string keyData, bool isPassphrase, bool isPersistent)
        {

            // Values are stored as given; length and passphrase rules are checked only by the
            // service when the key is set.
            this.KeyData = keyData;
            this.IsPassphrase = isPassphrase;
            this.IsPersistent = isPersistent;

        }

        public string KeyData{ get; set; }
        public bool IsPassphrase { get; set; }
        public bool IsPersistent { get; set; }
    }


    public class WlanHostedNetworkPeerState
    {
        internal WlanHostedNetworkPeerState(SafeNativeMethods.WLAN_HOSTED_NETWORK_PEER_STATE nativePeerState)
        {
            this.MacAddress = nativePeerState.PeerMacAddress;
            this.AuthState = (WlanHostedNetworkPeerAuthState)nativePeerState.PeerAuthState;
        }

        public Dot11MacAddress MacAddress { get; private set; }
        public WlanHostedNetworkPeerAuthState AuthState { get; private set; }
    }

    public class WlanHostedNetworkStatus
    {
        public WlanHostedNetworkState State { get; private set; }
        public Guid IPDeviceId { get; private set; }
        public Dot11MacAddress Bssid { get; private set; }
        public Dot11PhyType PhyType { get; private set; }
        public uint ChannelFrequency { get; private set; }
        public WlanHostedNetworkPeerState[] PeerList { get; private set; }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        internal WlanHostedNetworkStatus(IntPtr pHostedNetworkStatus)
        {
            // The fields are read at fixed byte offsets that follow the native status layout:
            // state at 0, GUID at 4 to 19, BSSID at 20, PHY type at 28, frequency at 32, peer
            // count at 36, peers from 40.
            this.State = (WlanHostedNetworkState)Marshal.ReadInt32(pHostedNetworkStatus, 0);
            // The GUID is built field by field from offset 4; for example, the first of its last
            // eight bytes is at 0x10-4 = 12, and the last is at 0x17-4 = 19.
            this.IPDeviceId = new Guid(Marshal.ReadInt32(pHostedNetworkStatus, 4), Marshal.ReadInt16(pHostedNetworkStatus, 8),
                Marshal.ReadInt16(pHostedNetworkStatus, 10), Marshal.ReadByte(pHostedNetworkStatus, (0x10 - 4)), Marshal.ReadByte(pHostedNetworkStatus, (0x11 - 4)),
                Marshal.ReadByte(pHostedNetworkStatus, (0x12 - 4)), Marshal.ReadByte(pHostedNetworkStatus, (0x13 - 4)), Marshal.ReadByte(pHostedNetworkStatus, (20 - 4)),
                Marshal.ReadByte(pHostedNetworkStatus, (0x15 - 4)), Marshal.ReadByte(pHostedNetworkStatus, (0x16 - 4)), Marshal.ReadByte(pHostedNetworkStatus, (0x17 - 4)));
            // Dot11MacAddress declares eight bytes, so this read also covers the two bytes after
            // the 6-byte BSSID, at offsets 26 and 27.
            this.Bssid = (Dot11MacAddress)Marshal.PtrToStructure(pHostedNetworkStatus + 20, typeof(Dot11MacAddress));
            this.PhyType = (Dot11PhyType)Marshal.ReadInt32(pHostedNetworkStatus, 28);
            this.ChannelFrequency = (uint)Marshal.ReadInt32(pHostedNetworkStatus, 0x20);
            uint numberOfPeers = (uint)Marshal.ReadInt32(pHostedNetworkStatus, 0x24);
            this.PeerList = new WlanHostedNetworkPeerState[numberOfPeers];
            for (uint i = 0; i < numberOfPeers; i++)
            {
                // Peer i begins at 40 + i × the marshaled size of one peer entry. All entries are
                // copied into managed objects before the caller frees the buffer.
                IntPtr pPeerState = new IntPtr((pHostedNetworkStatus.ToInt64() + (i * Marshal.SizeOf(typeof(SafeNativeMethods.WLAN_HOSTED_NETWORK_PEER_STATE)))) + 40L);
                SafeNativeMethods.WLAN_HOSTED_NETWORK_PEER_STATE nativePeerState = (SafeNativeMethods.WLAN_HOSTED_NETWORK_PEER_STATE)Marshal.PtrToStructure(pPeerState, typeof(SafeNativeMethods.WLAN_HOSTED_NETWORK_PEER_STATE));
                this.PeerList[i] = new WlanHostedNetworkPeerState(nativePeerState);
            }
        }
    }
}
#pragma warning restore 1591
