/*
 * Declares P/Invoke entry points into the Win32 registry functions in Advapi32 and wraps value
 * reads and writes for RegistryKey, which passes its raw key handle in. Readers allocate an
 * unmanaged buffer, call the API, grow the buffer and call again on ERROR_MORE_DATA, then convert
 * the result by the type code the API reports. Writers turn an int, long or string into an
 * unmanaged block with a matching value kind and byte count, call the API, and free the block in a
 * finally. Read errors return the caller's fallback, while write errors throw
 * InvalidOperationException; unsupported value kinds throw NotSupportedException either way.
 */
using System;
using System.Globalization;
using System.Security;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Microsoft.Win32;

namespace Pritebex.Toolkit.Win32
{
    /// <summary>
    /// Contains win32 API functions.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static class UnsafeNativeMethods
    {
        /// <summary>
        /// Every import below loads from this library.
        /// </summary>
        private const string AdvApi32 = "Advapi32.dll";

        /// <summary>
        /// The registry functions return their Win32 error code as the result, so callers compare
        /// against this instead of reading the last error.
        /// </summary>
        public const int ERROR_SUCCESS = 0;
        /// <summary>
        /// Returned when the supplied buffer is too small, with the required size written back into
        /// the size argument.
        /// </summary>
        public const int ERROR_MORE_DATA = 234;

        /// <summary>
        /// Predefined root key values; RegistryKey maps only the first three of these root names.
        /// </summary>
        public const uint HKEY_CLASSES_ROOT = 0x80000000;
        public const uint HKEY_CURRENT_USER = 0x80000001;
        public const uint HKEY_LOCAL_MACHINE = 0x80000002;
        public const uint HKEY_USERS = 0x80000003;
        public const uint HKEY_PERFORMANCE_DATA = 0x80000004;
        public const uint HKEY_CURRENT_CONFIG = 0x80000005;
        public const uint HKEY_DYN_DATA = 0x80000006;

        /// <summary>
        /// Notification filter bits combined with OR. Example: 1 | 2 | 4 | 8 gives
        /// REG_NOTIFY_CHANGE_ALL = 0xF, the filter the watcher thread in RegistryKey passes.
        /// </summary>
        public const int REG_NOTIFY_CHANGE_NAME = 0x00000001;
        public const int REG_NOTIFY_CHANGE_ATTRIBUTES = 0x00000002;
        public const int REG_NOTIFY_CHANGE_LAST_SET = 0x00000004;
        public const int REG_NOTIFY_CHANGE_SECURITY = 0x00000008;
        public const int REG_NOTIFY_CHANGE_ALL = REG_NOTIFY_CHANGE_NAME | REG_NOTIFY_CHANGE_ATTRIBUTES | REG_NOTIFY_CHANGE_LAST_SET |
                                                 REG_NOTIFY_CHANGE_SECURITY;

        /// <summary>
        /// Notifies the caller about changes to the attributes or contents of a specified registry key. 
        /// </summary>
        /// <param name="hKey">A handle to the key to watch.</param>
        /// <param name="bWatchSubtree">Indicates whether to report changes in subkeys.</param>
        /// <param name="dwNotifyFilter">
        /// A REG_NOTIFY_XXX constants that indicate the changes that should be reported. 
        /// This parameter can take several REG_NOTIFY_XXX constants listed in the table below.
        /// </param>
        /// <param name="hEvent">A handle to an event.</param>
        /// <param name="fAsynchronous">
        /// Indicates whether the function returns immediately and reports changes using the specified event
        /// or waits for a change before returning.
        /// </param>
        /// <returns><c>ERROR_SUCCESS</c> if the function succeeds; otherwise, the function returns a nonzero error code.</returns>
        [DllImport(AdvApi32, CharSet = CharSet.Unicode, SetLastError = true)]
        [ResourceExposure(ResourceScope.Machine)]
        [ResourceConsumption(ResourceScope.Machine)]
        [SecurityCritical]
        public static extern int RegNotifyChangeKeyValue([In] IntPtr hKey,
                                                         [In, MarshalAs(UnmanagedType.Bool)] bool bWatchSubtree,
                                                         [In] int dwNotifyFilter,
                                                         [In, Optional] IntPtr hEvent,
                                                         [In, MarshalAs(UnmanagedType.Bool)] bool fAsynchronous);


        /// <summary>
        /// Opens a key relative to hKey and returns the error code directly; RegistryKey passes a
        /// null lpSubKey when its path names only a root.
        /// </summary>
        [DllImport(AdvApi32, CharSet = CharSet.Unicode)]
        [ResourceExposure(ResourceScope.Machine)]
        [ResourceConsumption(ResourceScope.Machine)]
        [SecurityCritical]
        public static extern int RegOpenKeyEx(
            [In]              IntPtr hKey,
            [In, Optional,
             MarshalAs(UnmanagedType.LPWStr)] string lpSubKey,
            [In]              int ulOptions,
            [In]              int samDesired,
            out IntPtr phkResult);

        /// <summary>
        /// Closes a key handle obtained from RegOpenKeyEx.
        /// </summary>
        [DllImport(AdvApi32, CharSet = CharSet.Unicode, SetLastError = true)]
        [ResourceExposure(ResourceScope.Machine)]
        [ResourceConsumption(ResourceScope.Machine)]
        [SecurityCritical]
        public static extern int RegCloseKey(IntPtr hKey);

        /// <summary>
        /// Reads a value directly under hKey; lpcbData goes in as the buffer size and comes back as
        /// the bytes written or needed.
        /// </summary>
        [DllImport(AdvApi32, SetLastError = true, CharSet = CharSet.Unicode)]
        [ResourceExposure(ResourceScope.Machine)]
        [ResourceConsumption(ResourceScope.Machine)]
        [SecurityCritical]
        public static extern int RegQueryValueEx(
            [In]                       IntPtr hKey,
            [In, Optional,
             MarshalAs(UnmanagedType.LPWStr)] string lpValueName,
            [In]                       IntPtr lpReserved,
            [Optional]                 out int lpType,
            [Out, Optional]            IntPtr lpData,
            [In, Out, Optional]        ref int lpcbData
            );

        /// <summary>
        /// Like RegQueryValueEx, but it also takes a subkey path relative to hkey, so the caller
        /// needs no separate open.
        /// </summary>
        [DllImport(AdvApi32, CharSet = CharSet.Unicode, SetLastError = true)]
        [ResourceExposure(ResourceScope.Machine)]
        [ResourceConsumption(ResourceScope.Machine)]
        [SecurityCritical]
        public static extern int RegGetValue(
            [In]                 IntPtr hkey,
            [In, Optional,
             MarshalAs(UnmanagedType.LPWStr)]string lpSubKey,
            [In, Optional,
             MarshalAs(UnmanagedType.LPWStr)]string lpValue,
            [In, Optional]       int dwFlags,
            [Optional]           out int pdwType,
            [In, Optional]       IntPtr pvData,
            [In, Out, Optional]  ref int pcbData
            );

        /// <summary>
        /// Writes a value directly under hkey; the reserved argument is passed as zero by the
        /// wrapper below.
        /// </summary>
        [DllImport(AdvApi32, CharSet = CharSet.Unicode, SetLastError = true)]
        [ResourceExposure(ResourceScope.Machine)]
        [SecurityCritical]
        public static extern int RegSetValueEx(
            [In]                 IntPtr hkey,
            [In, Optional,
             MarshalAs(UnmanagedType.LPWStr)]string lpValueName,
            int lpReserved,
            [In] int dwType,
            [In]                 IntPtr lpData,
            [In]                 int cbData
            );

        /// <summary>
        /// Writes a value into a subkey given by path relative to hkey, with the same data and size
        /// rules as RegSetValueEx.
        /// </summary>
        [DllImport(AdvApi32, CharSet = CharSet.Unicode, SetLastError = true)]
        [ResourceExposure(ResourceScope.Machine)]
        [ResourceConsumption(ResourceScope.Machine)]
        [SecurityCritical]
        public static extern int RegSetKeyValue(
#pragma warning disable 618
            [In]                 IntPtr hkey,
#pragma warning restore 618
            [In, Optional,
             MarshalAs(UnmanagedType.LPWStr)]string lpSubKey,
            [In, Optional,
             MarshalAs(UnmanagedType.LPWStr)]string lpValue,
            [In]                 int dwType,
            [In, Optional]       IntPtr lpData,
            [In]                 int cbData
            );

        /// <summary>
        /// Reads with a 128-byte buffer first. On ERROR_MORE_DATA the buffer is grown to the size
        /// the API reported and the call is retried once. Only DWORD, QWORD and REG_SZ values
        /// convert; other kinds throw NotSupportedException, and any error returns fallback.
        /// </summary>
        public static object RegQueryValue(IntPtr hkey, string valueKey, object fallback)
        {
            // Receives the registry type code that the switch below maps to a RegistryValueKind.
            int type = 0;
            // Example: a 300-byte string value makes the first call fail with ERROR_MORE_DATA and
            // lpcbData set to 300; the buffer is regrown to 300 and the second call fills it.
            int lpcbData = 128;
            IntPtr lpData = Marshal.AllocHGlobal(lpcbData);
            try
            {
                // lpReserved must be null, so IntPtr.Zero is passed.
                int errorCode = 
                    RegQueryValueEx(hkey, valueKey, IntPtr.Zero, out type, lpData, ref lpcbData);

                if (errorCode == ERROR_MORE_DATA)
                {
                    // ReAllocHGlobal may move the block. lpData is reassigned so the finally frees
                    // the current pointer.
                    lpData = Marshal.ReAllocHGlobal(lpData, new IntPtr(lpcbData));

                    errorCode =
                        RegQueryValueEx(hkey, valueKey, IntPtr.Zero, out type, lpData, ref lpcbData);
                }

                // A second ERROR_MORE_DATA, such as a value that grew between the two calls, is
                // not retried again and falls through to fallback.
                if (errorCode == ERROR_SUCCESS)
                {
                    switch ((RegistryValueKind)type)
                    {
                        case RegistryValueKind.DWord:
                            // The result is a boxed int, so callers cast the returned object.
                            return Marshal.PtrToStructure(lpData, typeof(int));
                        case RegistryValueKind.QWord:
                            return Marshal.PtrToStructure(lpData, typeof(long));
                        case RegistryValueKind.String:
                            // Reads up to the first null character, so any text after an embedded
                            // null is not returned.
                            return Marshal.PtrToStringUni(lpData);
                        default:
                            // Unlike a failed read, an unsupported value kind throws rather than
                            // returning fallback; the finally still frees the buffer.
                            throw new NotSupportedException();
                    }
                }
                else
                {
                    // Covers a missing value, a missing subkey or denied access alike; the error
                    // code is not kept.
                    return fallback;
                }
            }
            finally
            {
                // Runs on every path, including returns from inside the switch and thrown
                // exceptions, so the buffer is freed exactly once.
                Marshal.FreeHGlobal(lpData);
            }
        }

        /// <summary>
        /// The same two-pass sizing as RegQueryValue, but it reads through a subkey with
        /// RegGetValue.
        /// </summary>
        public static object RegGetValue(IntPtr hkey, string subKey, string valueKey, object fallback)
        {
            int type = 0;
            int lpcbData = 128;
            IntPtr lpData = Marshal.AllocHGlobal(lpcbData);
            try
            {
                // subKey is relative to hkey and is the text before the last backslash that
                // RegistryKey.GetValue split off.
                int errorCode =
                    RegGetValue(hkey,
                                subKey,
                                valueKey,
                                (int)RegistryKeyValueFlags.Any,
                                out type,
                                lpData,
                                ref lpcbData);

                if (errorCode == ERROR_MORE_DATA)
                {
                    // Reassigned for the same reason as in RegQueryValue, so the finally frees the
                    // current block.
                    lpData = Marshal.ReAllocHGlobal(lpData, new IntPtr(lpcbData));

                    errorCode =
                        RegGetValue(hkey,
                                    subKey,
                                    valueKey,
                                    (int)RegistryKeyValueFlags.Any,
                                    out type,
                                    lpData,
                                    ref lpcbData);
                }

                // As in RegQueryValue, only a success on the first or second call reaches the
                // conversion.
                if (errorCode == ERROR_SUCCESS)
                {
                    switch ((RegistryValueKind)type)
                    {
                        case RegistryValueKind.DWord:
                            return Marshal.PtrToStructure(lpData, typeof(int));
                        case RegistryValueKind.QWord:
                            return Marshal.PtrToStructure(lpData, typeof(long));
                        case RegistryValueKind.String:
                            return Marshal.PtrToStringUni(lpData);
                        default:
                            throw new NotSupportedException();
                    }
                }
                else
                {
                    // Any error, including a second ERROR_MORE_DATA, returns fallback.
                    return fallback;
                }
            }
            finally
            {
                Marshal.FreeHGlobal(lpData);
            }
        }

        /// <summary>
        /// Writes int as DWORD (4 bytes), long as QWORD (8 bytes) and string as REG_SZ. Any other
        /// type throws before memory is allocated. A nonzero result throws
        /// InvalidOperationException.
        /// </summary>
        public static void RegSetValue(IntPtr hkey, string valueKey, object value)
        {
            // Unknown never reaches the API call, because the final else throws before the call is
            // made.
            RegistryValueKind type = RegistryValueKind.Unknown;
            IntPtr lpData = IntPtr.Zero;
            int lpcbData = 0;

            if (value is Int32)
            {
                type = RegistryValueKind.DWord;
                lpcbData = 4; // sizeof(DWORD)
                lpData = Marshal.AllocHGlobal(lpcbData);
                Marshal.StructureToPtr(value, lpData, true);
            }
            else if (value is Int64)
            {
                type = RegistryValueKind.QWord;
                lpcbData = 8; // sizeof(DWORD64)
                lpData = Marshal.AllocHGlobal(lpcbData);
                Marshal.StructureToPtr(value, lpData, true);
            }
            else if (value is string)
            {
                string valueString = (string)value;
                type = RegistryValueKind.String;
                // The byte count is the character count times 2 and includes the terminator.
                // Example: "abc" passes 8 bytes.
                lpcbData = (valueString.Length + 1) * sizeof(char);
                // StringToHGlobalUni appends the null terminator that the +1 in the byte count
                // accounts for.
                lpData = Marshal.StringToHGlobalUni(valueString);
            }
            else
            {
                // Thrown before any allocation, so nothing leaks even though this is outside the
                // try.
                throw new NotSupportedException();
            }

            // The try starts only after one of the three branches has allocated lpData, so the
            // finally always has a block to free.
            try
            {
                int errorCode =
                    RegSetValueEx(hkey, valueKey, 0, (int)type, lpData, lpcbData);

                // Any nonzero code, such as denied access on a key opened without write rights,
                // becomes an exception carrying that code.
                if (errorCode != ERROR_SUCCESS)
                {
                    string message =
                        string.Format(CultureInfo.CurrentCulture,
                                      "RegSetValueEx failed with error code {0}",
                                      errorCode);

                    throw new InvalidOperationException(message);
                }
            }
            finally
            {
                // Frees memory from either AllocHGlobal or StringToHGlobalUni, since both use the
                // same global heap.
                Marshal.FreeHGlobal(lpData);
            }
        }

        /// <summary>
        /// Same conversion as RegSetValue, but the value is written under a subkey relative to
        /// hkey.
        /// </summary>
        public static void RegSetKeyValue(IntPtr hkey, string subKey, string valueKey, object value)
        {
            // Same conversion as RegSetValue; only the final call and its message differ.
            RegistryValueKind type = RegistryValueKind.Unknown;
            IntPtr lpData = IntPtr.Zero;
            int lpcbData = 0;

            if (value is Int32)
            {
                type = RegistryValueKind.DWord;
                lpcbData = 4; // sizeof(DWORD)
                lpData = Marshal.AllocHGlobal(lpcbData);
                Marshal.StructureToPtr(value, lpData, true);
            }
            else if (value is Int64)
            {
                type = RegistryValueKind.QWord;
                lpcbData = 8; // sizeof(DWORD64)
                lpData = Marshal.AllocHGlobal(lpcbData);
                Marshal.StructureToPtr(value, lpData, true);
            }
            else if (value is string)
            {
                string valueString = (string)value;
                type = RegistryValueKind.String;
                // Example: an empty string still passes 2 bytes for its terminator, and "hello"
                // passes 12.
                lpcbData = (valueString.Length + 1) * sizeof(char);
                lpData = Marshal.StringToHGlobalUni(valueString);
            }
            else
            {
                // Thrown before allocation, as in RegSetValue, so this path has nothing to free.
                throw new NotSupportedException();
            }

            try
            {
                // subKey and valueKey come from RegistryKey.SetValue splitting its key at the last
                // backslash.
                int errorCode =
                    RegSetKeyValue(hkey, subKey, valueKey, (int)type, lpData, lpcbData);

                if (errorCode != ERROR_SUCCESS)
                {
                    string message =
                        string.Format(CultureInfo.CurrentCulture,
                                      "RegSetKeyValue failed with error code {0}",
                                      errorCode);

                    // The message names RegSetKeyValue so a failure here can be told apart from
                    // one in RegSetValue.
                    throw new InvalidOperationException(message);
                }
            }
            finally
            {
                // Frees the data block on success and on the thrown InvalidOperationException
                // alike.
                Marshal.FreeHGlobal(lpData);
            }
        }
    }
}
