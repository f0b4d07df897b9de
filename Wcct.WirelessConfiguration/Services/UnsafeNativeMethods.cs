/*
 * Declares the Win32 functions needed to create a window: GetModuleHandle supplies an instance
 * handle, RegisterClass registers a window class, CreateWindowEx creates a window of that class,
 * and DefWindowProc gives default handling for messages.
 */
using System;
using System.Runtime.InteropServices;

namespace Wcct.WirelessConfiguration.Services
{
    internal static class UnsafeNativeMethods
    {
        /// <summary>
        /// Passing null returns the handle of the executable that started the process; it is not
        /// reference counted and needs no release.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern IntPtr GetModuleHandle(string modName);


        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr DefWindowProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);


        /// <summary>
        /// Returns the class atom, or 0 on failure with the cause in Marshal.GetLastWin32Error; as
        /// a short, atoms above 32767 read negative, e.g. 0xC001 becomes -16383, so test for 0, not
        /// for a positive value.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern short RegisterClass(NativeMethods.WNDCLASS wc);


        /// <summary>
        /// The class name must already be registered; returns IntPtr.Zero on failure with the cause
        /// in Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr CreateWindowEx(int exStyle,
                                                    string lpszClassName,
                                                    string lpszWindowName,
                                                    int style,
                                                    int x, int y,
                                                    int width, int height,
                                                    HandleRef hWndParent,
                                                    HandleRef hMenu,
                                                    HandleRef hInst,
                                                    [MarshalAs(UnmanagedType.AsAny)] object pvParam);
    }
}
