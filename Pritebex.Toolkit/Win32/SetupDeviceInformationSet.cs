/*
 * Wraps a Windows SetupAPI device information set. The constructor requests the set for a class,
 * an enumerator and a filter. Enumeration asks for devices at indices 0, 1, 2 and so on until
 * SetupDiEnumDeviceInfo fails. Each item reads string or DWORD device registry properties with a
 * size-then-data pair of calls. The set's handle is owned by a SafeHandle subclass that destroys
 * the list on dispose or finalization. Items read the raw handle from their set, so they are only
 * usable while the set is undisposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Pritebex.Toolkit.Win32
{
    /// <summary>
    /// Wrapper class for Setup Device information
    /// </summary>
    public sealed class SetupDeviceInformationSet : IEnumerable<ISetupDeviceInformation>, IDisposable
    {
        /// <summary>
        /// Constructor for the SetupDeviceInformationSet class
        /// </summary>
        public SetupDeviceInformationSet(Guid classId, string enumerator, SetupDeviceInformationSetFilterType filterType)
        {
            // The handle is wrapped even when the call fails; the failure result
            // (INVALID_HANDLE_VALUE) and zero count as invalid, so nothing is destroyed for them
            // and enumeration then yields no items.
            _handle = new SafeSetupDeviceInformationSetHandle(SafeNativeMethods.SetupDiGetClassDevsEx(ref classId, enumerator, IntPtr.Zero, (uint)filterType, IntPtr.Zero, null, IntPtr.Zero));
        }

        /// <summary>
        /// Exposes the owning SafeHandle itself; disposing it closes the set.
        /// </summary>
        public System.Runtime.InteropServices.SafeHandle Handle { get { return _handle; } }

        /// <summary>
        /// Method that causes information to be enumarted
        /// </summary>
        public IEnumerator<ISetupDeviceInformation> GetEnumerator()
        {
            // Enumeration is lazy and starts again at index 0 on every GetEnumerator call. It ends
            // at the first index whose item constructor throws, which happens whenever
            // SetupDiEnumDeviceInfo returns false.
            uint index = 0;
            while (true)
            {
                SetupDeviceInformation di;
                try
                {
                    // C# does not allow yield return inside a try that has a catch clause, so the
                    // item is built in the try and yielded after it.
                    di = new SetupDeviceInformation(this, index);
                }
                catch (IndexOutOfRangeException)
                {
                    yield break;
                }
                yield return di;
                index++;
            }

        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private readonly SafeSetupDeviceInformationSetHandle _handle;

        #region IDisposable Members

        public void Dispose()
        {
            // Releases the native list; items created earlier must not read properties afterwards.
            _handle.Dispose();
        }

        #endregion

        public class SetupDeviceInformation : ISetupDeviceInformation
        {
            /// <summary>
            /// Well-known Win32 values: ERROR_INSUFFICIENT_BUFFER, REG_SZ and REG_DWORD.
            /// </summary>
            private const int ErrorInsufficientBuffer = 122;
            private const uint RegSz = 1;
            private const uint RegDword = 4;

            private readonly SetupDeviceInformationSet _dis;
            /// <summary>
            /// cbSize must hold the structure's size before SetupDiEnumDeviceInfo fills the
            /// structure in.
            /// </summary>
            private SafeNativeMethods.SP_DEVINFO_DATA _did = new SafeNativeMethods.SP_DEVINFO_DATA() { cbSize = (uint)Marshal.SizeOf(typeof(SafeNativeMethods.SP_DEVINFO_DATA)) };
            /// <summary>
            /// Throws IndexOutOfRangeException when no device can be read at this index; the
            /// enumerator uses this as its end signal.
            /// </summary>
            internal SetupDeviceInformation(SetupDeviceInformationSet dis, uint index)
            {
                if (!SafeNativeMethods.SetupDiEnumDeviceInfo(dis._handle.DangerousGetHandle(), index, ref _did))
                    throw new IndexOutOfRangeException();
                _dis = dis;
            }

            #region Implementation of ISetupDeviceInformation

            public string DriverKey { get { return GetRegistryProperty(SafeNativeMethods.SPDRP.SPDRP_DRIVER, (string)null); } }

            public string ServiceName { get { return GetRegistryProperty(SafeNativeMethods.SPDRP.SPDRP_SERVICE, (string)null); } }

            public string Manufacturer { get { return GetRegistryProperty(SafeNativeMethods.SPDRP.SPDRP_MFG, (string)null); } }

            public string Description { get { return GetRegistryProperty(SafeNativeMethods.SPDRP.SPDRP_DEVICEDESC, (string)null); } }

            public string ObjectName { get { return GetRegistryProperty(SafeNativeMethods.SPDRP.SPDRP_PHYSICAL_DEVICE_OBJECT_NAME, (string)null); } }

            /// <summary>
            /// Gives 0 when the property is missing; the uint is cast to int unchecked, so values
            /// above int.MaxValue become negative.
            /// </summary>
            public int UINumber { get { return (int)GetRegistryProperty(SafeNativeMethods.SPDRP.SPDRP_UI_NUMBER, 0u); } }

            private IntPtr DeviceInfoSetHandle { get { return _dis._handle.DangerousGetHandle(); } }

            #endregion

            /// <summary>
            /// The first call passes no buffer only to learn the type and size. Any failure other
            /// than ERROR_INSUFFICIENT_BUFFER, or a size of zero, gives the fallback, and so does
            /// any type other than REG_SZ. The data is read as an ANSI string up to its first null
            /// terminator.
            /// </summary>
            private string GetRegistryProperty(SafeNativeMethods.SPDRP property, string fallbackValue)
            {
                uint propType;
                uint regSize;
                if (!SafeNativeMethods.SetupDiGetDeviceRegistryProperty(DeviceInfoSetHandle, ref _did, (uint)property, out propType, IntPtr.Zero, 0, out regSize))
                {
                    if (Marshal.GetLastWin32Error() != ErrorInsufficientBuffer || regSize == 0)
                        return fallbackValue;
                }

                if (propType != RegSz)  // not a registry string value
                    return fallbackValue;

                IntPtr data = Marshal.AllocHGlobal((int)regSize);
                try
                {
                    if (!SafeNativeMethods.SetupDiGetDeviceRegistryProperty(DeviceInfoSetHandle, ref _did, (uint)property, out propType, data, regSize, out regSize))
                    {
                        return fallbackValue;
                    }
                    return Marshal.PtrToStringAnsi(data);
                }
                finally
                {
                    // The unmanaged buffer is freed on every path, including the early fallback
                    // return.
                    Marshal.FreeHGlobal(data);
                }
            }

            /// <summary>
            /// Same two-call pattern as the string reader. The fallback is returned only when the
            /// type is not REG_DWORD and the size is not 4 bytes, so a 4-byte value of another type
            /// is still read. Only the first 4 bytes of the buffer are read.
            /// </summary>
            private uint GetRegistryProperty(SafeNativeMethods.SPDRP property, uint fallbackValue)
            {
                uint propType;
                uint regSize;
                if (!SafeNativeMethods.SetupDiGetDeviceRegistryProperty(DeviceInfoSetHandle, ref _did, (uint)property, out propType, IntPtr.Zero, 0, out regSize))
                {
                    if (Marshal.GetLastWin32Error() != ErrorInsufficientBuffer || regSize == 0)
                        return fallbackValue;
                }

                if (propType != RegDword && regSize != sizeof(uint))  // neither a DWORD value nor DWORD sized
                    return fallbackValue;

                IntPtr data = Marshal.AllocHGlobal((int)regSize);
                try
                {
                    if (!SafeNativeMethods.SetupDiGetDeviceRegistryProperty(DeviceInfoSetHandle, ref _did, (uint)property, out propType, data, regSize, out regSize))
                    {
                        return fallbackValue;
                    }
                    return (uint)Marshal.PtrToStructure(data, typeof(uint));
                }
                finally
                {
                    Marshal.FreeHGlobal(data);
                }
            }
        }

    }

    /// <summary>
    /// Owns the device information set handle. Because ownsHandle is true, ReleaseHandle runs on
    /// Dispose or finalization, but only while IsInvalid is false.
    /// </summary>
    internal sealed class SafeSetupDeviceInformationSetHandle : SafeHandle
    {
        /// <summary>
        /// INVALID_HANDLE_VALUE, which SetupDiGetClassDevsEx returns on failure, and zero are
        /// invalid, so a failed result is never passed to SetupDiDestroyDeviceInfoList.
        /// </summary>
        public SafeSetupDeviceInformationSetHandle(IntPtr handle)
            : base(IntPtr.Zero, true)
        {
            SetHandle(handle);
        }

        public override bool IsInvalid
        {
            get { return IsClosed || handle == IntPtr.Zero || handle == new IntPtr(-1); }
        }

        protected override bool ReleaseHandle()
        {
            // Returns the native call's success flag as the release result.
            return SafeNativeMethods.SetupDiDestroyDeviceInfoList(handle);
        }

    }
}
