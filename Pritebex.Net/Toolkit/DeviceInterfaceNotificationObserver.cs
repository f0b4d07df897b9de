/*
 * Turns device change messages for one device interface class into a .NET event. The private
 * constructor creates a hidden window on the calling thread, hooks WndProc and registers that
 * window for broadcasts matching the class GUID in its filter; the factory passes
 * GUID_DEVINTERFACE_NET. WndProc forwards the code of each WM_DEVICECHANGE message to Notification
 * subscribers. If registration fails, the error is logged rather than thrown, and the event is
 * never raised. Dispose unregisters before it destroys the window.
 */
using System;
using System.Runtime.InteropServices;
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

    internal class DeviceNotificationEventArgs : EventArgs
    {
        public DeviceNotificationEventArgs(DeviceNotificationCode code)
        {
            Code = code;
        }

        public DeviceNotificationCode Code { get; private set; }
    }

    /// <summary>
    /// Receives the device change messages of one device interface class on a message-only window
    /// of the creating thread, which must run a dispatcher.
    /// </summary>
    internal sealed class DeviceInterfaceNotificationObserver : IDisposable
    {
        private static readonly Guid GUID_DEVINTERFACE_NET = new Guid("CAC88484-7515-4C03-82E6-71A87ABAC361");
        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVTYP_DEVICEINTERFACE = 5;
        private const int DEVICE_NOTIFY_WINDOW_HANDLE = 0;
        /// <summary>
        /// Used as the parent window, this value makes a message-only window, which is never shown
        /// and gets only the messages sent to it.
        /// </summary>
        private static readonly IntPtr HWND_MESSAGE = new IntPtr(-3);

        private HwndSource _source;
        private IntPtr _notificationHandle;

        private DeviceInterfaceNotificationObserver(Guid interfaceClassGuid)
        {
            HwndSourceParameters parameters = new HwndSourceParameters(typeof(DeviceInterfaceNotificationObserver).FullName);
            parameters.ParentWindow = HWND_MESSAGE;
            parameters.WindowStyle = 0;
            _source = new HwndSource(parameters);
            _source.AddHook(WndProc);

            DEV_BROADCAST_DEVICEINTERFACE filter = new DEV_BROADCAST_DEVICEINTERFACE();
            // The system reads the filter by this size, which includes the one-character dbcc_name
            // field.
            filter.dbcc_size = Marshal.SizeOf(typeof(DEV_BROADCAST_DEVICEINTERFACE));
            filter.dbcc_devicetype = DBT_DEVTYP_DEVICEINTERFACE;
            filter.dbcc_classguid = interfaceClassGuid;
            // A flag of zero means the recipient is a window handle, so the broadcasts arrive as
            // messages to the hooked window.
            _notificationHandle = RegisterDeviceNotification(_source.Handle, ref filter, DEVICE_NOTIFY_WINDOW_HANDLE);
            if (_notificationHandle == IntPtr.Zero)
            {
                // GetLastWin32Error is meaningful here only because the import sets SetLastError.
                new TraceLogger().Log(Category.Error, "Failed to register the device interface notification: " + Marshal.GetLastWin32Error());
            }
        }

        public static DeviceInterfaceNotificationObserver CreateNetworkInterfaceNotificationObserver()
        {
            return new DeviceInterfaceNotificationObserver(GUID_DEVINTERFACE_NET);
        }

        public event DeviceNotificationEventHandler Notification;

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_DEVICECHANGE)
            {
                DeviceNotificationEventHandler notification = Notification;
                // Every WM_DEVICECHANGE wParam is passed through, so values that are not enum
                // members reach subscribers, who must filter them.
                notification?.Invoke(this, new DeviceNotificationEventArgs((DeviceNotificationCode)wParam.ToInt32()));
            }
            // The handled flag is left untouched, so default processing of the message still runs.
            return IntPtr.Zero;
        }

        public void Dispose()
        {
            if (_notificationHandle != IntPtr.Zero)
            {
                // Unregistered before the window is destroyed, and the handle is cleared so a
                // second Dispose skips it.
                UnregisterDeviceNotification(_notificationHandle);
                _notificationHandle = IntPtr.Zero;
            }
            if (_source != null)
            {
                _source.RemoveHook(WndProc);
                _source.Dispose();
                _source = null;
            }
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct DEV_BROADCAST_DEVICEINTERFACE
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            /// <summary>
            /// Only the first character of the name fits here, and a class filter does not need a
            /// name.
            /// </summary>
            public char dbcc_name;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, ref DEV_BROADCAST_DEVICEINTERFACE notificationFilter, int flags);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnregisterDeviceNotification(IntPtr handle);
    }
}
