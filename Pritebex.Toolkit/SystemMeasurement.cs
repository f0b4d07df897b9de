namespace Pritebex.Toolkit
{
    using System;
    using System.Windows;
    using Pritebex.Win32;

    /// <summary>
    /// Contains helper properties that return sizes of commonly used elements in UI of the operating system
    /// and the type of display being used on the computer.
    /// </summary>
    /// <QualityBand>Preview</QualityBand>
    public static class SystemMeasurement
    {
        /// <summary>
        /// Gets the area occupied by Notification (System) Tray.
        /// </summary>
        public static Rect TrayArea
        {
            get
            {
                IntPtr notifyIconsArea = IntPtr.Zero;
                // The notification area is a child of the taskbar window. If the taskbar is not
                // found, the handle stays zero and GetWindowRect is called with it anyway.
                IntPtr taskBar = SafeNativeMethods.FindWindow("Shell_TrayWnd", null);
                if (!taskBar.Equals(IntPtr.Zero))
                {
                    notifyIconsArea = SafeNativeMethods.FindWindowEx(taskBar, IntPtr.Zero, "TrayNotifyWnd", IntPtr.Zero);
                }

                SafeNativeMethods.RECT tray;
                SafeNativeMethods.GetWindowRect(notifyIconsArea, out tray);

                // Converts the edge coordinates to a position and size. For example, left 1800,
                // top 1040, right 1920 and bottom 1080 give a 120 by 40 rectangle.
                return new Rect(new Point(tray.left, tray.top), new Size(tray.right - tray.left, tray.bottom - tray.top));
            }
        }
    }
}
