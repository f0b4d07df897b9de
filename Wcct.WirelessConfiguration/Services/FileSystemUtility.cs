/*
 * Declares P/Invoke signatures for registry access, registry reflection and WOW64 file-system
 * redirection. It also holds two helpers: one reads a computer name of the requested kind through
 * GetComputerNameEx, and the other formats a file's version and last-write date as one display
 * string. The helpers share no state and need no particular call order.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Wcct.Infrastructure;

namespace Wcct.WirelessConfiguration.Services
{
    public static class FileSystemUtility
    {
        #region PInvokes
        // dfMachine key is HKEY_LOCAL_MACHINE
        public static readonly UIntPtr HKEY_LOCAL_MACHINE = (UIntPtr)(0x80000002);


        public const int KEY_QUERY_VALUE = 0x0001;
        public const int KEY_WOW64_64KEY = 0x0100;
        /// <summary>
        /// Combined access mask 0x0001 | 0x0100 = 0x0101, which is query-value rights on the 64-bit
        /// registry view.
        /// </summary>
        public const int KEY_ALL_WOW64 = KEY_QUERY_VALUE | KEY_WOW64_64KEY;

        [DllImport("Advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint RegOpenKeyEx(UIntPtr hKey, string lpSubKey, uint ulOptions, int samDesired, out IntPtr phkResult);

        [DllImport("Advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint RegCloseKey(IntPtr hKey);

        [DllImport("Advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern Int32 RegQueryValueEx(IntPtr hKey, string lpValueName, int lpReserved, out uint lpType, StringBuilder lpData, ref uint lpcbData);

        [DllImport("Kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool Wow64DisableWow64FsRedirection(ref IntPtr ptr);

        [DllImport("Kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool Wow64RevertWow64FsRedirection(IntPtr ptr);

        [DllImport("Advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern Int64 RegDisableReflectionKey(IntPtr hKey);

        [DllImport("Advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern Int64 RegEnableReflectionKey(IntPtr hKey);
        #endregion

        /// <summary>
        /// The members keep their default values 0 through 8, and GetComputerName passes that
        /// integer straight to GetComputerNameEx, so their order must not change.
        /// </summary>
        public enum ComputerNameType
        {
            ComputerNameNetBIOS,
            ComputerNameDnsHostname,
            ComputerNameDnsDomain,
            ComputerNameDnsFullyQualified,
            ComputerNamePhysicalNetBIOS,
            ComputerNamePhysicalDnsHostname,
            ComputerNamePhysicalDnsDomain,
            ComputerNamePhysicalDnsFullyQualified,
            ComputerNameMax
        };

        [DllImport("Kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool GetComputerNameEx(uint nameType, StringBuilder lpBuffer, ref uint lpnSize);

        public static string GetComputerName(ComputerNameType nameType)
        {
            string strComputerName = string.Empty;
            // Capacity of the buffer in characters. nMaxLenth goes in as that size, and the API
            // writes back the number of characters it placed, which bounds the ToString slice
            // below.
            uint maxLenth = 1000;
            uint nMaxLenth = maxLenth;
            StringBuilder lpBuffer = new StringBuilder((int)maxLenth);
            GetComputerNameEx((uint)nameType, lpBuffer, ref nMaxLenth);
            strComputerName = lpBuffer.ToString(0, (int)nMaxLenth);
            return strComputerName;
        }

        public static string GetVersionDate(string filePath)
        {
            string versionDate = "";
            try
            {
                System.Diagnostics.FileVersionInfo info = System.Diagnostics.FileVersionInfo.GetVersionInfo(filePath);
                versionDate = string.Format("{0}.{1}.{2}.{3}", info.FileMajorPart, info.FileMinorPart,
                              info.FileBuildPart, info.FilePrivatePart);

                DateTime dt = System.IO.File.GetLastWriteTime(filePath);
                // Four spaces separate the version from the date, which follows the current
                // culture's short date pattern.
                versionDate += "    " + dt.ToShortDateString();
            }
            catch (System.IO.FileNotFoundException ex)
            {
                Logging.Info(ex.Message);
            }
            catch (Exception ex)
            {
                Logging.Info(ex.Message);
            }

            return versionDate;
        }
    }
}
