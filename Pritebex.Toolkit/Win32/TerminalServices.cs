using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Pritebex.Toolkit.Win32
{
    /// <summary>
    /// Tells about the terminal services session of the current process.
    /// </summary>
    public static class TerminalServices
    {
        private const uint NoConsoleSession = 0xFFFFFFFF;
        private const int CurrentSession = -1;
        private const int WTSConnectState = 8;
        private const int WTSActive = 0;

        /// <summary>
        /// Whether the process runs in the session attached to the console; null when no session
        /// is attached to it.
        /// </summary>
        public static bool? IsCurrentProcessConsoleSession
        {
            get
            {
                uint consoleSessionId = SafeNativeMethods.WTSGetActiveConsoleSessionId();
                if (consoleSessionId == NoConsoleSession)
                {
                    return null;
                }
                using (var process = Process.GetCurrentProcess())
                {
                    return (uint)process.SessionId == consoleSessionId;
                }
            }
        }

        /// <summary>
        /// Whether the session of the process is active; null when its state cannot be read.
        /// </summary>
        public static bool? IsCurrentProcessSessionActive
        {
            get
            {
                IntPtr buffer;
                int bytesReturned;
                if (!SafeNativeMethods.WTSQuerySessionInformation(IntPtr.Zero, CurrentSession, WTSConnectState, out buffer, out bytesReturned))
                {
                    return null;
                }
                try
                {
                    return Marshal.ReadInt32(buffer) == WTSActive;
                }
                finally
                {
                    SafeNativeMethods.WTSFreeMemory(buffer);
                }
            }
        }
    }
}
