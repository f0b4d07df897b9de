/*
 * Declares the native calls for SetupAPI device enumeration and for reading terminal services
 * session state. A device information set from SetupDiGetClassDevsEx is walked by index with
 * SetupDiEnumDeviceInfo, and its properties are read with SetupDiGetDeviceRegistryProperty. The
 * set must then be released with SetupDiDestroyDeviceInfoList. Buffers from
 * WTSQuerySessionInformation go back through WTSFreeMemory.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Pritebex.Toolkit.Win32
{
    /// <summary>
    /// Contains the setupapi and terminal services functions the toolkit calls.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static class SafeNativeMethods
    {
        private const string SetupApi = "setupapi.dll";

        [StructLayout(LayoutKind.Sequential)]
        public struct SP_DEVINFO_DATA
        {
            public uint cbSize;
            public Guid ClassGuid;
            public uint DevInst;
            /// <summary>
            /// Reserved is pointer-sized, so the struct's size differs between 32-bit and 64-bit
            /// processes; cbSize must be set from Marshal.SizeOf before enumerating.
            /// </summary>
            public IntPtr Reserved;
        }

        public enum SPDRP : uint
        {
            SPDRP_DEVICEDESC = 0x0,
            SPDRP_SERVICE = 0x4,
            SPDRP_DRIVER = 0x9,
            SPDRP_MFG = 0xB,
            SPDRP_PHYSICAL_DEVICE_OBJECT_NAME = 0xE,
            SPDRP_UI_NUMBER = 0x10,
        }

        /// <summary>
        /// With CharSet.Ansi, the runtime binds to the A-suffixed entry point and marshals the
        /// strings as ANSI.
        /// </summary>
        [DllImport(SetupApi, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern IntPtr SetupDiGetClassDevsEx(ref Guid classGuid, string enumerator, IntPtr hwndParent, uint flags, IntPtr deviceInfoSet, string machineName, IntPtr reserved);

        [DllImport(SetupApi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetupDiEnumDeviceInfo(IntPtr deviceInfoSet, uint memberIndex, ref SP_DEVINFO_DATA deviceInfoData);

        /// <summary>
        /// Calling with a null buffer and size 0 fails but fills requiredSize, which sizes the
        /// second call.
        /// </summary>
        [DllImport(SetupApi, CharSet = CharSet.Ansi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetupDiGetDeviceRegistryProperty(IntPtr deviceInfoSet, ref SP_DEVINFO_DATA deviceInfoData, uint property, out uint propertyRegDataType, IntPtr propertyBuffer, uint propertyBufferSize, out uint requiredSize);

        [DllImport(SetupApi, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);

        /// <summary>
        /// Returns 0xFFFFFFFF when no session is attached to the console.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern uint WTSGetActiveConsoleSessionId();

        [DllImport("wtsapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool WTSQuerySessionInformation(IntPtr hServer, int sessionId, int wtsInfoClass, out IntPtr ppBuffer, out int pBytesReturned);

        [DllImport("wtsapi32.dll")]
        public static extern void WTSFreeMemory(IntPtr pMemory);
    }
}
