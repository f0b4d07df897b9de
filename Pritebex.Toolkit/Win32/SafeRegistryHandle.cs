/*
 * Owns an opened registry key handle and closes it with RegCloseKey on release. Zero or an already
 * closed handle counts as invalid. Release reports success only when RegCloseKey returns
 * ERROR_SUCCESS.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;

namespace Pritebex.Toolkit.Win32
{
    [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
    internal sealed class SafeRegistryHandle : SafeHandle
    {
        public SafeRegistryHandle(IntPtr handle)
            : base(IntPtr.Zero, true)
        {
            // The base call makes zero the invalid value and marks the handle as owned, so it is
            // released on dispose or finalization.
            SetHandle(handle);
        }

        public override bool IsInvalid
        {
            get
            {
                return IsClosed || handle == IntPtr.Zero;
            }
        }

        protected override bool ReleaseHandle()
        {
            return UnsafeNativeMethods.RegCloseKey(handle) == UnsafeNativeMethods.ERROR_SUCCESS;
        }
    }
}
