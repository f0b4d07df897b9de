/*
 * Delegate for handlers that receive a window message number with its two parameters.
 */
using System;

namespace Pritebex.Toolkit
{
    internal delegate void WindowsMessageEventHandler(object sender, Int32 msg, IntPtr wParam, IntPtr lParam);
}
