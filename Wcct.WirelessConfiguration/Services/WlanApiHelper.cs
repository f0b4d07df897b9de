/*
 * Reads the access the caller is granted on Native Wifi securable objects through wlanapi.dll.
 * GetSpecialSecuritySettings opens a client handle, queries one object's security settings, frees
 * the returned SDDL string and closes the handle. It gives the granted-access mask, or null when
 * opening or querying fails. CheckRadioWriteAccess applies this to interface properties and
 * reports whether the mask equals the write-access value.
 */
using System;
using System.Collections.Generic;
using Wcct.Infrastructure;
using System.Runtime.InteropServices;

namespace Wcct.WirelessConfiguration.Services
{
    //<summary>
    // Security object defintion, dictionary value for grantedAccess
    // detail msdn information:
    // http://msdn.microsoft.com/en-us/library/windows/desktop/ms706644(v=vs.85).aspx
    // </summary>
    public static class WlanApiHelper
    {
        /// <summary>
        /// Returns 0 on success and writes the client handle that every other call here needs; it
        /// must be paired with WlanCloseHandle.
        /// </summary>
        [DllImport("wlanapi.dll")]
        private static extern int WlanOpenHandle(
            Int32 dwClientVersion,
            IntPtr pReserved,
            ref Int32 pdwNegotiatedVersion,
            ref IntPtr phClientHandle
            );

        [DllImport("wlanapi.dll")]
        private static extern int WlanCloseHandle(
            IntPtr hClientHandle,
            IntPtr pReserved
            );
        /// <summary>
        /// The SDDL string it returns is allocated by the WLAN API and must be released with
        /// WlanFreeMemory.
        /// </summary>
        [DllImport("wlanapi.dll")]
        private static extern int WlanGetSecuritySettings(
            IntPtr hClientHandle,
            WLAN_SECURABLE_OBJECT SecurableObject,
            // -out pointers are represented by "ref" 
            ref WLAN_OPCODE_VALUE_TYPE pValueType,
            ref IntPtr pstrCurrentSDDL,
            ref Int32 pdwGrantedAccess
            );

        [DllImport("wlanapi.dll")]
        private static extern int WlanFreeMemory(
            IntPtr pMemory
            );
   /// <summary>
   /// Compared by exact value, not as bit flags; numerically, the write value contains every bit of
   /// the read and execute values.
   /// </summary>
   public enum GrantedAccess
        {
            WLAN_READ_ACCESS = 0x00020001,
            WLAN_EXECUTE_ACCESS = 0x00020021,
            WLAN_WRITE_ACCESS = 0x00070023
        }
        public enum WLAN_OPCODE_VALUE_TYPE {
            wlan_opcode_value_type_query_only = 0,
          
            wlan_opcode_value_type_set_by_group_policy = 1,
          
            wlan_opcode_value_type_set_by_user = 2,
          
            wlan_opcode_value_type_invalid = 3
        }
        /// <summary>
        /// Passed by value as its integer, so each member's number must match the native
        /// enumeration.
        /// </summary>
        public enum WLAN_SECURABLE_OBJECT {
            wlan_secure_permit_list = 0,
          
            wlan_secure_deny_list = 1,
          
            wlan_secure_ac_enabled = 2,
          
            wlan_secure_bc_scan_enabled = 3,
         
            wlan_secure_bss_type = 4,
            wlan_secure_show_denied = 5,
          
            wlan_secure_interface_properties = 6,        
          
            wlan_secure_ihv_control = 7,
         
            wlan_secure_all_user_profiles_order = 8,           
            wlan_secure_add_new_all_user_profiles = 9,           
            wlan_secure_add_new_per_user_profiles = 10,          
            wlan_secure_media_streaming_mode_enabled = 11,         
            wlan_secure_current_operation_mode = 12,          
            wlan_secure_get_plaintext_key = 13,            
            wlan_secure_hosted_network_elevated_access = 14,        
            wlan_secure_virtual_station_extensibility = 0xf,         
            wlan_secure_wfd_elevated_access = 16
        }

        /// <summary>
        /// Checks whether the interface properties grant write access
        /// </summary>
        /// <returns>null if the settings could not be read</returns>
        public static bool? CheckRadioWriteAccess()
        {
            //only check interface
            int? grantedAccess = GetSpecialSecuritySettings(WlanApiHelper.WLAN_SECURABLE_OBJECT.wlan_secure_interface_properties);
            if (grantedAccess == null) return null;
            // Exact equality: a mask with any bits beyond WLAN_WRITE_ACCESS, or with only read or
            // execute, gives false.
            return grantedAccess == (int)GrantedAccess.WLAN_WRITE_ACCESS;
        }

        /// <summary>
        /// Start Geting Sepecial Security settings
        /// </summary>
        /// <param name="SecurableObject"></param>
        /// <returns>returned grantedAccess</returns>
        public static int? GetSpecialSecuritySettings(WLAN_SECURABLE_OBJECT SecurableObject)
        {
            // grantedAccess starts at 0, so when an exception is thrown before or during the
            // query, the method logs it and returns 0 instead of null.
            IntPtr wlan_handle = IntPtr.Zero;
            int grantedAccess = 0;
            WLAN_OPCODE_VALUE_TYPE opcode = WLAN_OPCODE_VALUE_TYPE.wlan_opcode_value_type_invalid;
           
            try
            {
                // Requests client version 2.
                int dwClientVersion = 2;
                int pdwNegotiatedVersion = 0;
               
                
                int result = WlanApiHelper.WlanOpenHandle(dwClientVersion, IntPtr.Zero, ref pdwNegotiatedVersion, ref wlan_handle);
                // Either a nonzero error or a zero handle counts as failure; finally skips closing
                // a zero handle.
                if (result != 0 || wlan_handle == IntPtr.Zero)
                {

                    return null;
                }


                IntPtr pstrCurrentSDDL = IntPtr.Zero;
                
                int retVal = WlanApiHelper.WlanGetSecuritySettings(wlan_handle, SecurableObject,
                ref opcode, ref pstrCurrentSDDL,
              ref grantedAccess);
           
                // The SDDL string is freed before retVal is checked, so it is released even when
                // the call reports an error.
                if (pstrCurrentSDDL != IntPtr.Zero)
                    WlanApiHelper.WlanFreeMemory(pstrCurrentSDDL); 

                if (retVal != 0)
                {

                    return null;
                }
            }
            catch (Exception exception)
            {
                Logging.Info("GetSpecialSecuritySettings exception=" + exception.ToString());
            }
            finally
            {
                // Runs on every exit, including the early null returns, so any nonzero handle that
                // was opened gets closed.
                if (wlan_handle != IntPtr.Zero)
                 WlanApiHelper.WlanCloseHandle(wlan_handle, IntPtr.Zero);
            }
            return grantedAccess;
        }
    }
}
