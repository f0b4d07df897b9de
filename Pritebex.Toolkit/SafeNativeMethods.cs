/*
 * Declares the Win32 message and hit-test constants, interop structures and P/Invoke signatures
 * used for window classes and windows, cursor and window rectangles, foreground activation,
 * synthetic key events, DWM frame extension and window theme attributes. It holds no state: every
 * member is a constant, a type or an extern declaration. SuppressUnmanagedCodeSecurity makes these
 * calls skip the runtime's security stack walk.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Pritebex.Win32
{
    /// <summary>
    /// Contains the user32, kernel32, dwmapi and uxtheme functions the toolkit calls.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static class SafeNativeMethods
    {
        /// <summary>
        /// One constant, so every user32 import names the same library.
        /// </summary>
        private const string User32 = "user32.dll";

        public const int WM_CLOSE = 0x0010;
        public const int WM_NCHITTEST = 0x84;
        public const int WM_NCACTIVATE = 0x86;

        /// <summary>
        /// Values a WM_NCHITTEST handler returns to say the point lies on a sizing border or
        /// corner.
        /// </summary>
        public const int HTLEFT = 10;
        public const int HTRIGHT = 11;
        public const int HTTOP = 12;
        public const int HTTOPLEFT = 13;
        public const int HTTOPRIGHT = 14;
        public const int HTBOTTOM = 15;
        public const int HTBOTTOMLEFT = 16;
        public const int HTBOTTOMRIGHT = 17;

        /// <summary>
        /// Passed in keybd_event's dwFlags to send a key release; zero sends a press.
        /// </summary>
        public const uint KEYEVENTF_KEYUP = 2;

        /// <summary>
        /// A delegate stored in WNDCLASS must stay referenced from managed code while the class is
        /// registered, or the garbage collector can free it while Windows still calls it.
        /// </summary>
        public delegate IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Unicode CharSet marshals the menu and class name strings as wide strings, matching the
        /// Unicode RegisterClass import.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct WNDCLASS
        {
            public uint style;
            public WndProc lpfnWndProc;
            public int cbClsExtra;
            public int cbWndExtra;
            public IntPtr hInstance;
            public IntPtr hIcon;
            public IntPtr hCursor;
            public IntPtr hbrBackground;
            public string lpszMenuName;
            public string lpszClassName;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        /// <summary>
        /// Sequential field order matters: left, right, top and bottom widths in the order
        /// DwmExtendFrameIntoClientArea reads them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MARGINS
        {
            public int cxLeftWidth;
            public int cxRightWidth;
            public int cyTopHeight;
            public int cyBottomHeight;
        }

        /// <summary>
        /// dwMask selects which flags WTA_OPTIONS changes, and dwFlags gives their new values, so a
        /// flag in dwMask but not in dwFlags is turned off.
        /// </summary>
        [Flags]
        public enum WTNCA : uint
        {
            NODRAWCAPTION = 1,
            NODRAWICON = 2,
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct WTA_OPTIONS
        {
            public WTNCA dwFlags;
            public WTNCA dwMask;
        }

        public enum WINDOWTHEMEATTRIBUTETYPE
        {
            WTA_NONCLIENT = 1,
        }

        public enum ShowWindowCommand
        {
            SW_RESTORE = 9,
        }

        /// <summary>
        /// Returns the class atom as a short; zero means failure, and because SetLastError is true
        /// the reason can be read with Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport(User32, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern short RegisterClass(ref WNDCLASS lpWndClass);

        [DllImport(User32, CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool UnregisterClass(string lpClassName, IntPtr hInstance);

        /// <summary>
        /// AsAny lets lpParam take any object or null; the class named in lpClassName must already
        /// be registered.
        /// </summary>
        [DllImport(User32, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr CreateWindowEx(int dwExStyle, string lpClassName, string lpWindowName, int dwStyle, int x, int y, int nWidth, int nHeight, IntPtr hWndParent, IntPtr hMenu, IntPtr hInstance, [MarshalAs(UnmanagedType.AsAny)] object lpParam);

        [DllImport(User32, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DestroyWindow(IntPtr hWnd);

        [DllImport(User32, CharSet = CharSet.Unicode, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport(User32, CharSet = CharSet.Unicode)]
        public static extern IntPtr DefWindowProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport(User32)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetCursorPos(ref POINT lpPoint);

        [DllImport(User32, CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// lpszWindow is an IntPtr rather than a string, so callers pass IntPtr.Zero to match any
        /// window title.
        /// </summary>
        [DllImport(User32, CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindowEx(IntPtr hWndParent, IntPtr hWndChildAfter, string lpszClass, IntPtr lpszWindow);

        /// <summary>
        /// Fills the RECT in screen coordinates.
        /// </summary>
        [DllImport(User32)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        [DllImport(User32)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport(User32)]
        public static extern IntPtr GetForegroundWindow();

        [DllImport(User32)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(IntPtr hWnd, ShowWindowCommand nCmdShow);

        [DllImport(User32)]
        public static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr GetModuleHandle(string lpModuleName);

        /// <summary>
        /// This function and the two below return an HRESULT as int, where zero is success; they do
        /// not throw on failure.
        /// </summary>
        [DllImport("dwmapi.dll")]
        public static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS pMarInset);

        [DllImport("dwmapi.dll")]
        public static extern int DwmIsCompositionEnabled([MarshalAs(UnmanagedType.Bool)] out bool pfEnabled);

        /// <summary>
        /// cbAttribute is the size of WTA_OPTIONS, 8 bytes as laid out here.
        /// </summary>
        [DllImport("uxtheme.dll")]
        public static extern int SetWindowThemeAttribute(IntPtr hWnd, WINDOWTHEMEATTRIBUTETYPE eAttribute, ref WTA_OPTIONS pvAttribute, uint cbAttribute);
    }
}
