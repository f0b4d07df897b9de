/*
 * Delegate for handlers that receive a broadcast window message with its window handle and
 * parameters.
 */
using System;

namespace Pritebex.Toolkit
{
    internal delegate void BroadcastWindowsMessageEventHandler(object sender, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
}
