using System;
using System.Runtime.InteropServices;

namespace Pritebex.Net
{
    /// <summary>
    /// This data structure contains various attributes of an 802.11 wireless LAN connection.
    /// </summary>
    public class WlanConnectionAttributes
    {
        /// <summary>
        /// Indicates the current state of a wireless interface.
        /// </summary>
        public WlanAdapterState State { get; private set; }

        /// <summary>
        /// Indicates how the connection was made.
        /// </summary>
        public WlanConnectionMode ConnectionMode { get; private set; }

        /// <summary>
        /// Indicates the name of the profile used to make the connection.
        /// </summary>
        public string ProfileName { get; private set; }

        /// <summary>
        /// Indicates various attributes associated with the association for a connection.
        /// </summary>
        public WlanAssociationAttributes AssociationAttributes { get; private set; }

        /// <summary>
        /// Indicates the security attributes for this connection.
        /// </summary>
        public WlanSecurityAttributes SecurityAttributes { get; private set; }

        /// <summary>
        /// pd must point to a native WLAN_CONNECTION_ATTRIBUTES. PtrToStructure copies it into a
        /// managed value, so the caller keeps ownership and may free the memory once this returns.
        /// </summary>
        internal WlanConnectionAttributes(IntPtr pd)
        {
            SafeNativeMethods.WLAN_CONNECTION_ATTRIBUTES wca = (SafeNativeMethods.WLAN_CONNECTION_ATTRIBUTES)Marshal.PtrToStructure(pd, typeof(SafeNativeMethods.WLAN_CONNECTION_ATTRIBUTES));
            // Unchecked casts; unknown native numbers become undefined enum values rather than
            // errors.
            State = (WlanAdapterState)wca.isState;
            ConnectionMode = (WlanConnectionMode)wca.wlanConnectionMode;
            ProfileName = wca.strProfileName;
            AssociationAttributes = new WlanAssociationAttributes(wca.wlanAssociationAttributes);
            SecurityAttributes = new WlanSecurityAttributes(wca.wlanSecurityAttributes);
        }
    }
}
