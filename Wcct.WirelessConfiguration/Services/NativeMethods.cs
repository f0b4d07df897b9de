/*
 * Declares the managed form of the Win32 window-class record and of the window-procedure callback,
 * which SystemEventChangeHelper uses to register its hidden broadcast window.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using Microsoft.Win32;

namespace Wcct.WirelessConfiguration.Services
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Sequential layout keeps the fields in native order; as a class it is marshaled by
        /// reference, and CharSet.Auto chooses the string encoding for the platform.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        internal class WNDCLASS
        {
            public int style;
            public WndProc lpfnWndProc;
            public int cbClsExtra;
            public int cbWndExtra;
            public IntPtr hInstance = IntPtr.Zero;
            public IntPtr hIcon = IntPtr.Zero;
            public IntPtr hCursor = IntPtr.Zero;
            public IntPtr hbrBackground = IntPtr.Zero;
            public string lpszMenuName;
            public string lpszClassName;
        }
        public delegate IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
    }
    
}
