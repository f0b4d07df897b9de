#pragma warning disable 1591

using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using Microsoft.Win32;

namespace Pritebex.Net
{
    /// <summary>
    /// WlanClient provide functionality to communicate with adapters.
    /// </summary>
    internal class WlanClient : IDisposable
    {
        #region Fields
        /// <summary>
        /// The handle to native module and passed with liek parameter in native methods.
        /// </summary>
        private IntPtr _handle;

        /// <summary>
        /// Event fired when the wlan service sends a notification.
        /// </summary>
        private WlanNotificationEventHandler _notificationEventHandler;

        /// <summary>
        /// The native method to call if the event <c>Notification</c> is subscribed.
        /// </summary>
        private SafeNativeMethods.WlanNotificationHandler _nativeNotificationHandler;

        /// <summary>
        /// The notification source we want to listen to.
        /// </summary>
        private WlanNotificationSource _notificationSource;
        #endregion

        #region Constructor and destructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public WlanClient() : this(WlanNotificationSource.Acm | WlanNotificationSource.Msm)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="notificationSource"></param>
        public WlanClient(WlanNotificationSource notificationSource)
        {
            IntPtr clientHandle = IntPtr.Zero;
            uint pdwNegotiatedVersion = 0;
            // Requests version 2 of the Native Wifi API; the negotiated version is read into a
            // local and not kept. The handle is stored only after a zero result, so a failed open
            // leaves no handle for Dispose to close.
            uint error = SafeNativeMethods.WlanOpenHandle(SafeNativeMethods.WLAN_API_VERSION_2_0, IntPtr.Zero, out pdwNegotiatedVersion, out clientHandle);
            if (error != 0)
            {
                throw new WlanException(error, "Failed to open the handle.");
            }
            this._handle = clientHandle;
            this._notificationSource = notificationSource;
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~WlanClient()
        {
            // Runs from the finalizer, so only the native handle is closed here; managed state
            // such as the event delegate is left alone.
            this.Dispose(false);
        }
        #endregion Construct and destruct

        #region Public methods

        /// <summary>
        /// Enumerates all adapters in the system and returns a list of <c>WlanAdapterInformation</c> objects.
        /// </summary>
        /// <returns>A list of <c>WlanAdapterInformation</c> objects.
        /// </returns>
        /// <exception cref="WlanException">
        /// Unable to enumerate the WLAN adapters in the system or receive query result code other than WLAN_REASON_CODE_SUCCESS.
        /// </exception>
        public WlanAdapterInformation[] GetAllAdapterInformations()
        {
            IntPtr ppInterfaceList = IntPtr.Zero;
            // The list is allocated by the wireless service and must be released with
            // WlanFreeMemory, never with a Marshal free call.
            uint error = SafeNativeMethods.WlanEnumInterfaces(this._handle, IntPtr.Zero, out ppInterfaceList);
            if (error != 0)
            {
                throw new WlanException(error, "Unable to enumerate the Wlan interafces.");
            }
            try
            {
                SafeNativeMethods.WLAN_INTERFACE_INFO_LIST wlan_interface_info_list = new SafeNativeMethods.WLAN_INTERFACE_INFO_LIST(ppInterfaceList);
                // The array is sized from the native item count, and the loop fills it in the same
                // order the service returned the interfaces.
                WlanAdapterInformation[] adapters = new WlanAdapterInformation[wlan_interface_info_list.dwNumberofItems];
                int index = 0;
                foreach (SafeNativeMethods.WLAN_INTERFACE_INFO info in wlan_interface_info_list.InterfaceInfo)
                {
                    WlanAdapterInformation adapter = new WlanAdapterInformation()
                    {
                        Id = info.InterfaceGuid,
                        Description = info.strInterfaceDescription,
                        State = (WlanAdapterState)info.isState
                    };
                    adapters[index] = adapter;
                    index++;
                }
                return adapters;
            }
            finally
            {
                // Runs whether or not building the result throws, so the native list is freed
                // exactly once on every path.
                SafeNativeMethods.WlanFreeMemory(ppInterfaceList);
            }
        }
        #endregion 

        #region Managed Wlan API notification subscription when event is added/removed.
        /// <summary>
        /// Subscription to this event makes the native code notification be enabled.
        /// Contrariwise, unsubscription from this event makes the native code notification be disabled.
        /// </summary>
        public event WlanNotificationEventHandler Notification
        {
            add
            {
                this._notificationEventHandler += value;
                // Every subscriber calls this, but registration with the service happens only for
                // the first one; later calls see the stored callback and return false.
                this.SubscribeNativeWlanNotification();
            }
            remove
            {
                this._notificationEventHandler -= value;
                // The native registration is dropped only when the last subscriber leaves, so one
                // listener removing itself does not silence the others.
                if (this._notificationEventHandler == null)
                {
                    this.UnsubscribeNativeWlanNotification();
                }
            }
        }

        /// <summary>
        /// Gets the setting of notification source.
        /// </summary>
        public WlanNotificationSource NotificationSource
        {
            get
            {
                return this._notificationSource;
            }
        }

        /// <summary>
        /// Subscribe the native code notification
        /// </summary>
        /// <returns>
        /// <c>true</c> if enabling successfully.
        /// </returns>
        private bool SubscribeNativeWlanNotification()
        {
            if (this._nativeNotificationHandler == null)
            {
                // The delegate is kept in a field once registration succeeds, so the garbage
                // collector cannot reclaim it while native code still holds the callback.
                SafeNativeMethods.WlanNotificationHandler callback = new SafeNativeMethods.WlanNotificationHandler(this.OnNativeWlanNotification);
                uint error = SafeNativeMethods.WlanRegisterNotification(this._handle, (int)this._notificationSource, true, callback, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                // An invalid handle makes the subscription quietly report false instead of
                // throwing.
                if (error == SafeNativeMethods.ERROR_INVALID_HANDLE)
                {
                    return false;
                }
                if (error != (uint)Win32ErrorCode.ERROR_SUCCESS)
                {
                    throw new WlanException(error, "Failed to register the notification.");
                }
                // Stored only after the service accepted the registration, so a failed attempt can
                // be retried by the next subscriber.
                this._nativeNotificationHandler = callback;
                return true;
            }
            return false;
        }

        /// <summary>
        /// UnSubscribe the native code notification.
        /// </summary>
        private bool UnsubscribeNativeWlanNotification()
        {
            if (this._nativeNotificationHandler != null)
            {
                // A source of zero with a null callback turns off all notifications on this
                // handle.
                uint error = SafeNativeMethods.WlanRegisterNotification(this._handle, 0, true, null, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                if (error == SafeNativeMethods.ERROR_INVALID_HANDLE)
                {
                    return false;
                }
                if (error != (uint)Win32ErrorCode.ERROR_SUCCESS)
                {
                    throw new WlanException(error, "Unable to unregister the notification.");
                }
                // Cleared only after a successful unregister; if the call throws, the callback
                // stays referenced and the native side may still call it.
                this._nativeNotificationHandler = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The native callback method for wlan notification.
        /// </summary>
        /// <param name="data">The structure containing the data of notification from native code.</param>
        /// <param name="context">The context passed with notification from native code.
        /// It is the caller defined data structure which has been passed with <c>WlanRegisterNotification</c> method.</param>
        private void OnNativeWlanNotification(ref SafeNativeMethods.WLAN_NOTIFICATION_DATA data, IntPtr context)
        {
            // The delegate is copied to a local first, so a subscriber removed on another thread
            // between the check and the call cannot cause a null reference.
            WlanNotificationEventHandler eventHandler = this._notificationEventHandler;
            if (eventHandler != null)
            {
                eventHandler(this, new WlanNotificationEventArgs(data));
            }
        }
        #endregion 

        #region Query state information
        /// <summary>
        /// Query the interface state.
        /// </summary>
        /// <param name="id">The unique identifier of the interface to be quried.</param>
        /// <returns>
        /// The current state of interface.
        /// </returns>
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public WlanAdapterState QueryAdapterState(Guid id)
        {
            uint pdwDataSize = 0;
            IntPtr ppData = IntPtr.Zero;
            SafeNativeMethods.WLAN_OPCODE_VALUE_TYPE wlan_opcode_value_type = SafeNativeMethods.WLAN_OPCODE_VALUE_TYPE.wlan_opcode_value_type_invalid;
            uint error = SafeNativeMethods.WlanQueryInterface(this._handle, ref id, SafeNativeMethods.WLAN_INTF_OPCODE.wlan_intf_opcode_interface_state, IntPtr.Zero, out pdwDataSize, out ppData, out wlan_opcode_value_type);
            if (error != 0)
            {
                throw new WlanException(error, "Failed to query interface state.");
            }
            try
            {
                // The returned buffer holds one 32-bit value, which maps directly onto the
                // WlanAdapterState enum.
                return (WlanAdapterState)Marshal.PtrToStructure(ppData, typeof(WlanAdapterState));
            }
            finally
            {
                // The buffer comes from the wireless service and is released here on both the
                // success and the failure path.
                SafeNativeMethods.WlanFreeMemory(ppData);
            }
        }

        /// <summary>
        /// Query the channel number that the specified adapter is using.
        /// </summary>
        /// <param name="id">The unique identifier of the interface to be quried.</param>
        /// <returns>
        /// The chanel number adapter in using.
        /// </returns>
        public uint QueryAdapterChannelNumber(Guid id)
        {
            uint pdwDataSize = 0;
            IntPtr ppData = IntPtr.Zero;
            SafeNativeMethods.WLAN_OPCODE_VALUE_TYPE wlan_opcode_value_type = SafeNativeMethods.WLAN_OPCODE_VALUE_TYPE.wlan_opcode_value_type_invalid;
            uint error = SafeNativeMethods.WlanQueryInterface(this._handle, ref id, SafeNativeMethods.WLAN_INTF_OPCODE.wlan_intf_opcode_channel_number, IntPtr.Zero, out pdwDataSize, out ppData, out wlan_opcode_value_type);
            if (error != 0)
            {
                throw new WlanException(error, "Query interface channel number failed.");
            }
            try
            {
                // The channel number comes back as one 32-bit unsigned value in memory owned by
                // the service.
                return (uint)Marshal.PtrToStructure(ppData, typeof(uint));
            }
            finally
            {
                SafeNativeMethods.WlanFreeMemory(ppData);
            }
        }

        /// <summary>
        /// Query the radio state information.
        /// </summary>
        /// <param name="id">
        /// The unique identifier of the interface to be quried.
        /// </param>
        /// <returns>
        /// An array of <c>WlanPhyRadioState</c> objects containing information.
        /// </returns>
        public WlanPhyRadioState[] QueryAdapterRadioStates(Guid id)
        {
            uint pdwDataSize = 0;
            IntPtr ppData = IntPtr.Zero;
            SafeNativeMethods.WLAN_OPCODE_VALUE_TYPE wlan_opcode_value_type = SafeNativeMethods.WLAN_OPCODE_VALUE_TYPE.wlan_opcode_value_type_invalid;
            uint error = SafeNativeMethods.WlanQueryInterface(this._handle, ref id, SafeNativeMethods.WLAN_INTF_OPCODE.wlan_intf_opcode_radio_state, IntPtr.Zero, out pdwDataSize, out ppData, out wlan_opcode_value_type);
            if (error != 0)
            {
                throw new WlanException(error, "Failed to query interface radio state.");
            }
            try
            {
                SafeNativeMethods.WLAN_RADIO_STATE wlan_radio_state = new SafeNativeMethods.WLAN_RADIO_STATE(ppData);
                // One entry is produced for each physical radio type the adapter reports, so an
                // adapter with two PHYs yields two states.
                WlanPhyRadioState[] states = new WlanPhyRadioState[wlan_radio_state.dwNumberOfPhys];
                int i = 0;
                foreach (SafeNativeMethods.WLAN_PHY_RADIO_STATE v in wlan_radio_state.PhyRadioState)
                {
                    states[i] = new WlanPhyRadioState()
                    {
                        SoftwareRadioState = (Dot11RadioState)v.dot11SoftwareRadioState,
                        HardwareRadioState = (Dot11RadioState)v.dot11HardwareRadioState
                    };
                    i++;
                }
                return states;
            }
            finally
            {
                SafeNativeMethods.WlanFreeMemory(ppData);
            }
        }
        #endregion

        #region Methods related to WlanHostedNetwork
        /// <summary>
        /// Initializes the context parameters for the wireless hosted network.
        /// WARNING: This routine should be called prior to calls to start the wireless hosted network. 
        /// Then, the context parameters may be modified or retrieved using WlanHostedNetworkSetProperty 
        /// or WlanHostedNetworkQueryProperty respectively. It is also recommended to call this routine 
        /// whenever the user attempts to recover from an application crash. On Windows Vista and Windows 7,
        /// this routine should be the first call made on the Hosted Networking API. Starting with Windows 8 and Server 2012, 
        /// the Hosted Networking API can be accessed without a prior call to WlanHostedNetworkInitSettings.
        /// </summary>
        /// <exception cref="WlanHostedNetworkException"></exception>
        public void InitializeHostedNetworkSettings()
        {
            SafeNativeMethods.WLAN_HOSTED_NETWORK_REASON failReason = SafeNativeMethods.WLAN_HOSTED_NETWORK_REASON.wlan_hosted_network_reason_success;
            // The reason code explains a failure in more detail, and it is passed on together with
            // the error code.
            uint error = SafeNativeMethods.WlanHostedNetworkInitSettings(this._handle, out failReason, IntPtr.Zero);
            if (error != 0)
            {
                throw new WlanHostedNetworkException(error, (WlanHostedNetworkReason)failReason, "Failed to initialize hosted network settings.");
            }
        }

        /// <summary>
        /// Gets the wireless state information of the adapter.
        /// </summary>
        /// <exception cref="WlanException"></exception>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public WlanHostedNetworkConnectionSettings QueryHostedNetworkConnectionSettings()
        {
            uint wlanOpcodeValueType = 0;
            IntPtr ppData = IntPtr.Zero;
            int pdwDataSize = 0;
            uint error = SafeNativeMethods.WlanHostedNetworkQueryProperty(
                this._handle, SafeNativeMethods.WLAN_HOSTED_NETWORK_OPCODE.wlan_hosted_network_opcode_connection_settings,
                out pdwDataSize, out ppData, out wlanOpcodeValueType, IntPtr.Zero);
            if (error != (uint)Win32ErrorCode.ERROR_SUCCESS)
            {
                throw new WlanException(error, "Failed to query hosted network connection settings.");
            }
            try
            {
                // The SSID bytes and the peer limit are copied into managed objects before the
                // finally block frees the native buffer.
                SafeNativeMethods.WLAN_HOSTED_NETWORK_CONNECTION_SETTINGS connSettings =
                    (SafeNativeMethods.WLAN_HOSTED_NETWORK_CONNECTION_SETTINGS)Marshal.PtrToStructure(ppData,
                    typeof(SafeNativeMethods.WLAN_HOSTED_NETWORK_CONNECTION_SETTINGS));
                return new WlanHostedNetworkConnectionSettings(connSettings.hostedNetworkSSID, connSettings.dwMaxNumberOfPeers);
            }
            finally
            {
                SafeNativeMethods.WlanFreeMemory(ppData);
            }
        }

        /// <summary>
        /// Sets the wireless state information of the adapter.
        /// </summary>
        /// <exception cref="WlanHostedNetworkException" />
        /// <exception cref="ArgumentNullException"><paramref name="connectionSettings"/> is a null reference.</exception>
        /// <param name="connectionSettings">Hosted network connection settings to be configured to the adapter.</param>
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public void SetHostedNetworkConnetionSettings(WlanHostedNetworkConnectionSettings connectionSettings)
        {
            if (connectionSettings == null)
                throw new ArgumentNullException("connectionSettings");
            // A settings object built with a null friendly name has no SSID bytes, and it is
            // rejected here before any native call is made.
            if (connectionSettings.Ssid == null)
                throw new ArgumentException("The ssid is invalid", "connectionSettings");

            SafeNativeMethods.WLAN_HOSTED_NETWORK_CONNECTION_SETTINGS connSettings = new SafeNativeMethods.WLAN_HOSTED_NETWORK_CONNECTION_SETTINGS()
            {
                hostedNetworkSSID = new SafeNativeMethods.DOT11_SSID() { ucSSID = connectionSettings.Ssid, uSSIDLength = connectionSettings.SsidLength },
                dwMaxNumberOfPeers = connectionSettings.MaxNumberOfPeers
            };

            SafeNativeMethods.WLAN_HOSTED_NETWORK_REASON failReason = SafeNativeMethods.WLAN_HOSTED_NETWORK_REASON.wlan_hosted_network_reason_success;
            uint error = (uint)Win32ErrorCode.ERROR_SUCCESS;

            int settingsSize = Marshal.SizeOf(connSettings);
            // The memory is freed in the finally block before the error is checked, so a failed
            // call does not leak it.
            IntPtr ptr = Marshal.AllocHGlobal(settingsSize);
            try
            {
                // The last argument tells the marshaler to free an old structure at this address,
                // although the buffer has just been allocated.
                Marshal.StructureToPtr(connSettings, ptr, true);
                error = SafeNativeMethods.WlanHostedNetworkSetProperty(
                    this._handle, SafeNativeMethods.WLAN_HOSTED_NETWORK_OPCODE.wlan_hosted_network_opcode_connection_settings,
                    settingsSize, ptr, out failReason, IntPtr.Zero);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }

            if (error != (uint)Win32ErrorCode.ERROR_SUCCESS)
            {
                throw new WlanHostedNetworkException(error, (WlanHostedNetworkReason)failReason, "Failed to set hosted network connection settings.");
            }
        }

        /// <summary>
        /// Sets the wireless state information of the adapter.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="ssid"/> is a null reference.</exception>
        /// <exception cref="WlanHostedNetworkException " />
        /// <param name="ssid">SSID that is used to identify this hosted network.The maximum length of ssid is 32.</param>
        /// <param name="maxNumberOfPeers">The maximum number of connected peers permitted for the hosted network.</param>
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public void SetHostedNetworkConnetionSettings(string ssid, uint maxNumberOfPeers)
        {
            if (ssid == null)
                throw new ArgumentNullException("ssid");

            // The name is sent as UTF-8 bytes; a 32-byte SSID field holds fewer characters when
            // they are not ASCII. For example, "Café" is 5 bytes.
            byte[] ssidBytes = Encoding.UTF8.GetBytes(ssid);
            byte[] ssidStructBytes = new byte[32];
            // If the encoded name is longer than 32 bytes, this copy throws an ArgumentException,
            // so the byte length, not the character count, sets the limit.
            Array.Copy(ssidBytes, ssidStructBytes, ssidBytes.Length);

            SafeNativeMethods.WLAN_HOSTED_NETWORK_CONNECTION_SETTINGS connSettings = new SafeNativeMethods.WLAN_HOSTED_NETWORK_CONNECTION_SETTINGS()
            {
                hostedNetworkSSID = new SafeNativeMethods.DOT11_SSID() { ucSSID = ssidStructBytes, uSSIDLength = ssidBytes.Length },
                dwMaxNumberOfPeers = maxNumberOfPeers
            };

            SafeNativeMethods.WLAN_HOSTED_NETWORK_REASON failReason = SafeNativeMethods.WLAN_HOSTED_NETWORK_REASON.wlan_hosted_network_reason_success;
            uint error = (uint)Win32ErrorCode.ERROR_SUCCESS;

            int settingsSize = Marshal.SizeOf(connSettings);
            IntPtr ptr = Marshal.AllocHGlobal(settingsSize);
            try
            {
                Marshal.StructureToPtr(connSettings, ptr, true);
                error = SafeNativeMethods.WlanHostedNetworkSetProperty(
                    this._handle, SafeNativeMethods.WLAN_HOSTED_NETWORK_OPCODE.wlan_hosted_network_opcode_connection_settings,
                    settingsSize, ptr, out failReason, IntPtr.Zero);
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
            
            if (error != (uint)Win32ErrorCode.ERROR_SUCCESS)
            {
                throw new WlanHostedNetworkException(error, (WlanHostedNetworkReason)failReason, "Failed to set hosted network connection settings.");
            }
        }

        /// <summary>
        /// Gets the the security code information of the hosted network.
        /// </summary>
        /// <exception cref="WlanException" />
        /// <returns></returns>
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public WlanHostedNetworkSecondaryKey QueryHostedNetworkSecondaryKey()
        {
            SafeNativeMethods.WLAN_HOSTED_NETWORK_REASON failReason = SafeNativeMethods.WLAN_HOSTED_NETWORK_REASON.wlan_hosted_network_reason_success;
            int keyDataSize = 0;
            IntPtr keyData = IntPtr.Zero;
            bool isPassPhrase = false;
            bool isPersistent = false;

            uint error = SafeNativeMethods.WlanHostedNetworkQuerySecondaryKey(this._handle, out keyDataSize,
                out keyData, out isPassPhrase, out isPersistent, out failReason, IntPtr.Zero);
            if (error != (uint)Win32ErrorCode.ERROR_SUCCESS)
            {
                throw new WlanException(error);
            }
            //the keydata maybe empty
            if (keyDataSize - 1 > 0)
            {
                try
                {
                    // Only a passphrase carries a terminator, and that byte is taken off the length.
                    // For example, a 9-byte passphrase yields an 8-character key; a binary key is
                    // read whole.
                    string securityKey = Marshal.PtrToStringAnsi(keyData, isPassPhrase ? keyDataSize - 1 : keyDataSize);
                    return new WlanHostedNetworkSecondaryKey(securityKey, isPassPhrase, isPersistent);
                }
                finally
                {
                    SafeNativeMethods.WlanFreeMemory(keyData);
                }
            }
            else
            {
                // An empty key may still come in a buffer of the service, which is released too.
                if (keyData != IntPtr.Zero)
                    SafeNativeMethods.WlanFreeMemory(keyData);
                return null;
            }
           
        }

        /// <summary>
        /// Sets the security code information of the hosted network.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="secondaryKey"/> is a null reference.</exception>
        /// <exception cref="WlanHostedNetworkException" />
        /// <param name="secondaryKey"></param>
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public void SetHostedNetworkSecondaryKey(WlanHostedNetworkSecondaryKey secondaryKey)
        {
            if (secondaryKey == null)
                throw new ArgumentNullException("secondaryKey");
            if (secondaryKey.KeyData == null)
                throw new ArgumentException("The key data is invalid", "secondaryKey");

            uint error = (uint)Win32ErrorCode.ERROR_SUCCESS;
            SafeNativeMethods.WLAN_HOSTED_NETWORK_REASON failReason = SafeNativeMethods.WLAN_HOSTED_NETWORK_REASON.wlan_hosted_network_reason_success;

            // For a passphrase the length passed includes the null terminator that
            // StringToCoTaskMemAnsi writes. For example, "password" is sent as 9 bytes, and a
            // binary key as its bytes alone.
            int keyDataSize = secondaryKey.KeyData.Length + (secondaryKey.IsPassphrase ? 1 : 0); // +1 to include null terminator

            // Converts with the system ANSI code page, as the string overload does.
            IntPtr keyDataPtr = Marshal.StringToCoTaskMemAnsi(secondaryKey.KeyData);
            try
            {
                error = SafeNativeMethods.WlanHostedNetworkSetSecondaryKey(this._handle, keyDataSize, keyDataPtr, secondaryKey.IsPassphrase,
                    secondaryKey.IsPersistent, out failReason, IntPtr.Zero);
            }
            finally
            {
                Marshal.FreeCoTaskMem(keyDataPtr);
            }

            if (error != (uint)Win32ErrorCode.ERROR_SUCCESS)
            {
                throw new WlanHostedNetworkException(error, (WlanHostedNetworkReason)failReason, "Failed to set hosted network secondary key.");
            }
        }

        /// <summary>
        /// Sets the security code information of the hosted network.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="key"/> is a null reference.</exception>
        /// <exception cref="WlanHostedNetworkException" />
        /// <param name="key"></param>
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        public void SetHostedNetworkSecondaryKey(string key, bool isPassPhrase, bool isPersistent)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            uint error = (uint)Win32ErrorCode.ERROR_SUCCESS;
            SafeNativeMethods.WLAN_HOSTED_NETWORK_REASON failReason = SafeNativeMethods.WLAN_HOSTED_NETWORK_REASON.wlan_hosted_network_reason_success;

            // Encoded with the system ANSI code page, as the key is read back. A passphrase carries
            // its null terminator, which the length passed counts, as in the other overload; a
            // binary key is sent as its bytes alone.
            byte[] keyByteArray = Encoding.Default.GetBytes(isPassPhrase ? key + "\0" : key);
            IntPtr keyPtr = Marshal.AllocHGlobal(keyByteArray.Length);
            try
            {
                //copies management object bytes to unmanaged memory(Marshal.StructureToPtr cannot work)
                Marshal.Copy(keyByteArray, 0, keyPtr, keyByteArray.Length);
                error = SafeNativeMethods.WlanHostedNetworkSetSecondaryKey(this._handle, keyByteArray.Length, keyPtr, isPassPhrase,
                    isPersistent, out failReason, IntPtr.Zero);
            }
            finally
            {
                Marshal.FreeHGlobal(keyPtr);
            }

            if (error != (uint)Win32ErrorCode.ERROR_SUCCESS)
            {
                throw new WlanHostedNetworkException(error, (WlanHostedNetworkReason)failReason, "Failed to set hosted network secondary key.");
            }
        }

        /// <summary>
        /// Gets the current status of the wireless Hosted Network on this computer.
        /// </summary>
        /// <exception cref="WlanException" />
        /// <returns></returns>
        public WlanHostedNetworkStatus QueryHostedNetworkStatus()
        {
            IntPtr hostedNetworkStatusPtr = IntPtr.Zero;
            uint error = SafeNativeMethods.WlanHostedNetworkQueryStatus(this._handle, out hostedNetworkStatusPtr, IntPtr.Zero);
            if (error != (uint)Win32ErrorCode.ERROR_SUCCESS)
            {
                throw new WlanException(error, "Falied to query the current status of the wireless Hosted Network.");
            }
            try
            {
                return new WlanHostedNetworkStatus(hostedNetworkStatusPtr);
            }
            finally
            {
                SafeNativeMethods.WlanFreeMemory(hostedNetworkStatusPtr);
            }
        }

        /// <summary>
        /// Starts the wireless hosted network.
        /// </summary>
        /// <exception cref="WlanHostedNetworkException"></exception>
        public void StartHostedNetwork()
        {
            SafeNativeMethods.WLAN_HOSTED_NETWORK_REASON failReason = SafeNativeMethods.WLAN_HOSTED_NETWORK_REASON.wlan_hosted_network_reason_success;
            // Throws on failure with both the Win32 error and the hosted-network reason code, so
            // the caller can tell why the start was refused.
            uint error = SafeNativeMethods.WlanHostedNetworkStartUsing(this._handle, out failReason, IntPtr.Zero);
            if (error != (uint)Win32ErrorCode.ERROR_SUCCESS)
            {
                throw new WlanHostedNetworkException(error, (WlanHostedNetworkReason)failReason, "Failed to start hosted network.");
            }
        }

        /// <summary>
        /// Forces start wireless hosted network, regardless of whether the Wireless AutoConfig (WAC) service is available or not.
        /// Force mode does not result in the running service being stopped if WAC is stopped - WAC will remain running.
        /// </summary>
        /// <exception cref="WlanHostedNetworkException"></exception>
        public void ForceStartHostedNetwork()
        {
            SafeNativeMethods.WLAN_HOSTED_NETWORK_REASON failReason = SafeNativeMethods.WLAN_HOSTED_NETWORK_REASON.wlan_hosted_network_reason_success;
            uint error = SafeNativeMethods.WlanHostedNetworkForceStart(this._handle, out failReason, IntPtr.Zero);
            if (error != (uint)Win32ErrorCode.ERROR_SUCCESS)
            {
                throw new WlanHostedNetworkException(error, (WlanHostedNetworkReason)failReason, "Failed to start hosted network.");
            }
        }
        
        /// <summary>
        /// Stops the wireless hosted network.
        /// </summary>
        /// <exception cref="WlanHostedNetworkException"></exception>
        public void StopHostedNetwork()
        {
            SafeNativeMethods.WLAN_HOSTED_NETWORK_REASON failReason = SafeNativeMethods.WLAN_HOSTED_NETWORK_REASON.wlan_hosted_network_reason_success;
            uint error = SafeNativeMethods.WlanHostedNetworkStopUsing(this._handle, out failReason, IntPtr.Zero);
            if (error != (uint)Win32ErrorCode.ERROR_SUCCESS)
            {
                throw new WlanHostedNetworkException(error, (WlanHostedNetworkReason)failReason, "Failed to stop hosted network.");
            }
        }

        /// <summary>
        /// Forces stop wireless hosted network, regardless of whether the Wireless AutoConfig (WAC) service is available or not.
        /// Force mode does not result in the running service being stopped if WAC is stopped - WAC will remain running.
        /// </summary>
        /// <exception cref="WlanHostedNetworkException"></exception>
        public void ForceStopHostedNetwork()
        {
            SafeNativeMethods.WLAN_HOSTED_NETWORK_REASON failReason = SafeNativeMethods.WLAN_HOSTED_NETWORK_REASON.wlan_hosted_network_reason_success;
            uint error = SafeNativeMethods.WlanHostedNetworkForceStop(this._handle, out failReason, IntPtr.Zero);
            if (error != (uint)Win32ErrorCode.ERROR_SUCCESS)
            {
                throw new WlanHostedNetworkException(error, (WlanHostedNetworkReason)failReason, "Failed to force stop hosted network.");
            }
        }
        #endregion 
       
        /// <summary>
        /// Dispose the instance of <c>WlanClient</c>.
        /// </summary>
        public void Dispose()
        {
            // The finalizer is suppressed before the cleanup runs, so even if the cleanup throws,
            // the finalizer will not close the handle a second time.
            GC.SuppressFinalize(this);
            this.Dispose(true);
        }

        /// <summary>
        /// Dispose the instance of <c>WlanClient</c>.
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            // A zero handle marks this instance as already disposed, so calling Dispose more than
            // once does nothing.
            if (this._handle != IntPtr.Zero)
            {
                if (disposing)
                {
                    // Subscribers are cleared first, so no managed event is raised while the
                    // notification registration is being taken down.
                    this._notificationEventHandler = null;
                    try
                    {
                        this.UnsubscribeNativeWlanNotification();
                    }
                    catch (WlanException exception)
                    {
                        // Failures during unregistering are traced rather than thrown, so the
                        // handle is still closed afterward.
                        string message = string.Format(CultureInfo.CurrentCulture, "WlanClient -> Dispose {0}:", new object[] { exception });
                        Trace.WriteLine(message);
                    }
                }

                uint error = SafeNativeMethods.WlanCloseHandle(this._handle, IntPtr.Zero);
                if (error != (uint)Win32ErrorCode.ERROR_SUCCESS)
                {
                    Trace.WriteLine("WlanClient -> Dispose: Unable to close WLAN handle");
                }
                // Reset even when closing the handle fails, so a later Dispose or the finalizer
                // does not try to close it again.
                this._handle = IntPtr.Zero;
            }
        }
    }
}

#pragma warning restore 1591
