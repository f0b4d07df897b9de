using System.Windows;
using System.Windows.Interop;
using Pritebex.Toolkit.Logging;
using Pritebex.Toolkit.Win32;
using System.Diagnostics.CodeAnalysis;

namespace Pritebex.Toolkit
{
    internal delegate void DeviceNotificationEventHandler(
        object sender,
        DeviceNotificationEventArgs e);

    /// <summary>
    /// Values mirror the device-broadcast codes that arrive with a device change message.
    /// </summary>
    internal enum DeviceNotificationCode
    {
        Arrival = 0x08000,
        QueryRemove = 0x08001,
        QueryRemoveFailed = 0x08002,
        RemovePending = 0x08003,
        /// <summary>
        /// Only Arrival and RemoveComplete trigger an adapter rescan.
        /// </summary>
        RemoveComplete = 0x08004,
        TypeSpecific = 0x08005
    }
}
