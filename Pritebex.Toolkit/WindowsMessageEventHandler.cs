using System;


namespace Pritebex.Toolkit
{
    /// <summary>
    /// Represents the method that handles a windows message.
    /// </summary>
    internal delegate void WindowsMessageEventHandler(object sender, int msg, IntPtr wParam, IntPtr lParam);

    /// <summary>
    /// Represents the method that handles a broadcasted windows message.
    /// </summary>
    internal delegate void BroadcastWindowsMessageEventHandler(object sender, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
}
