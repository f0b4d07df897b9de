/*
 * Reads and writes one 23-byte Wi-Fi Display device descriptor: a device address, an associated
 * BSSID, two 16-bit device values, a coupled-sink status byte and a coupled-sink address.
 * InitObjectFromByteArray consumes these in that order from a shared buffer. ToByteArray writes
 * them back in the same order at offsets 0-5, 6-11, 12-15, 16 and 17-22. DCWFDSessionInfo parses a
 * list of these descriptors, each prefixed by its own length byte, and serializes them the same
 * way.
 */
using System;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;

namespace Pritebex.DCWiFiDisplay{
	public class DCWFDDeviceInfoDescriptor: DCWFDInfoSubElement{
		public PhysicalAddress deviceAddress; 
		public PhysicalAddress associatedBSSID;
		public DCWFDDeviceInfo deviceInfo;
        public DCWFDCoupledSinkInfo coupledSinkInfo;
		public PhysicalAddress coupledSinkAddress;

		[return: MarshalAs(UnmanagedType.U1)]
		protected override bool InitObjectFromByteArray(byte [] displayIEs, int start,int len)
		{
			byte [] tmp = null;

			// The base check runs first; if it rejects the range, no field of this class is
			// touched.
			if(false == base.InitObjectFromByteArray(displayIEs,start,len))
				return false;

			// Requires at least 23 bytes from start. With a 30-byte buffer, start 7 passes (7 + 23
			// = 30) and start 8 is rejected. Bytes after the 23rd are ignored even when len is
			// larger.
			if(null == displayIEs || start < 0 || len < 23 || start > displayIEs.Length - 23)
				return false;

            tmp = new byte[6];

            for (int i = 0; i < 6; i++)
            {
                tmp[i] = displayIEs[start++];
            }

            deviceAddress = new PhysicalAddress(tmp);

            tmp = new byte[6];
            for (int i = 0; i < 6; i++)
            {
                tmp[i] = displayIEs[start++];
            }
            associatedBSSID = new PhysicalAddress(tmp);

            // The two 16-bit values (bytes 12-15) are spread into a six-byte buffer with zeros at
            // positions 2 and 3 before DCWFDDeviceInfo parses it, so bytes 12-13 land at 0-1 and
            // bytes 14-15 at 4-5.
            tmp = new byte[6];
            tmp[0] = displayIEs[start++];
			tmp[1] = displayIEs[start++];
			tmp[2] = 0;
			tmp[3] = 0;
			tmp[4] = displayIEs[start++];
			tmp[5] = displayIEs[start++];

            deviceInfo = new DCWFDDeviceInfo(tmp, 0, 6);

            // tmp is reused. Byte 16 goes into tmp[0] for the one-byte coupled-sink parse, then
            // the loop below overwrites all six bytes with bytes 17-22.
            tmp[0] = displayIEs[start++];
            coupledSinkInfo = new DCWFDCoupledSinkInfo(tmp, 0, 1);

            for (int i = 0; i < 6; i++)
            {
                tmp[i] = displayIEs[start++];
            }

            coupledSinkAddress = new PhysicalAddress(tmp);

            return true;
        }
        
        protected override void Reset()
        {
            deviceAddress = PhysicalAddress.None;
            associatedBSSID = PhysicalAddress.None;
            deviceInfo = null;
            coupledSinkInfo = null;
            coupledSinkAddress = PhysicalAddress.None;
        }

		/// <summary>
		/// The parse result is discarded; when the buffer is rejected, this constructor leaves the
		/// fields unset.
		/// </summary>
		internal DCWFDDeviceInfoDescriptor(Byte [] source, int start,int len)
            :base(23)
		{
			InitObjectFromByteArray(source,start,len);
		}

		internal DCWFDDeviceInfoDescriptor()
            : base(23)
		{
            deviceInfo = new DCWFDDeviceInfo();
            coupledSinkInfo = new DCWFDCoupledSinkInfo();

            coupledSinkAddress = PhysicalAddress.None;
            Reset();
		}

        /// <summary>
        /// Returns a fixed id, 0xFF, distinct from the 0x09 that DCWFDSessionInfo returns.
        /// </summary>
        internal override byte SubElementId()
        {
            const byte id = 0xFF;
            return id;
        }

        /// <summary>
        /// Writes fields in the same order they are read; a null field, or an address that is not
        /// 6 bytes long such as PhysicalAddress.None, is written as zeros so the later offsets keep
        /// their place.
        /// </summary>
        internal override byte[] ToByteArray()
        {
            int iter;
            byte[] ret = null;
            byte[] hostMAC, hostBSSID;
            byte[] coupledSinkMAC = null;

            hostBSSID = null;
            hostMAC = null;
            coupledSinkMAC = null;

            // The buffer comes from the base class and iter starts at 0, so the fields fill
            // indices 0 through 22: 6 + 6 + 4 + 1 + 6 = 23 bytes, the same 23 passed to base(23).
            ret = base.ToByteArray();
            iter = 0;

            if (this.deviceAddress != null && this.deviceAddress.GetAddressBytes().Length == 6)
            {
                coupledSinkMAC = this.deviceAddress.GetAddressBytes();
                ret[iter] = coupledSinkMAC[0]; iter++;
                ret[iter] = coupledSinkMAC[1]; iter++;
                ret[iter] = coupledSinkMAC[2]; iter++;
                ret[iter] = coupledSinkMAC[3]; iter++;
                ret[iter] = coupledSinkMAC[4]; iter++;
                ret[iter] = coupledSinkMAC[5]; iter++;
            }
            else
            {
                ret[iter] = 0x0; iter++;
                ret[iter] = 0x0; iter++;
                ret[iter] = 0x0; iter++;
                ret[iter] = 0x0; iter++;
                ret[iter] = 0x0; iter++;
                ret[iter] = 0x0; iter++;
            }

            if (this.associatedBSSID != null && this.associatedBSSID.GetAddressBytes().Length == 6)
            {
                hostBSSID = this.associatedBSSID.GetAddressBytes();
                ret[iter] = hostBSSID[0]; iter++;
                ret[iter] = hostBSSID[1]; iter++;
                ret[iter] = hostBSSID[2]; iter++;
                ret[iter] = hostBSSID[3]; iter++;
                ret[iter] = hostBSSID[4]; iter++;
                ret[iter] = hostBSSID[5]; iter++;
            }
            else
            {
                ret[iter] = 0x0; iter++;
                ret[iter] = 0x0; iter++;
                ret[iter] = 0x0; iter++;
                ret[iter] = 0x0; iter++;
                ret[iter] = 0x0; iter++;
                ret[iter] = 0x0; iter++;
            }

            UInt16 tmp = 0;
            if (this.deviceInfo != null)
            {
                // GetWFDInformation fills bytes 12-13 and GetDeviceMaxThroughput fills bytes
                // 14-15, each split by GetByteOf with index 0 and then 1. A null deviceInfo writes
                // four zeros instead.
                tmp = this.deviceInfo.GetWFDInformation();
                ret[iter] = GetByteOf(tmp, 0); iter++;
                ret[iter] = GetByteOf(tmp, 1); iter++;

                tmp = this.deviceInfo.GetDeviceMaxThroughput();
                ret[iter] = GetByteOf(tmp, 0); iter++;
                ret[iter] = GetByteOf(tmp, 1); iter++;
            }
            else
            {
                ret[iter] = 0x0; iter++;
                ret[iter] = 0x0; iter++;
                ret[iter] = 0x0; iter++;
                ret[iter] = 0x0; iter++;
            }

            if (this.coupledSinkInfo != null)
            {
                // Byte 16 is the coupled-sink status exactly as returned; a null coupledSinkInfo
                // writes zero.
                ret[iter] = this.coupledSinkInfo.GetCoupledSinkStatus(); iter++;
            }
            else
            {
                ret[iter] = 0x0; iter++;
            }

            if (this.coupledSinkAddress != null && this.coupledSinkAddress.GetAddressBytes().Length == 6)
            {
                // Bytes 17-22. The local buffer is reused here after holding the device address
                // earlier.
                coupledSinkMAC = this.coupledSinkAddress.GetAddressBytes();
                ret[iter] = coupledSinkMAC[0]; iter++;
                ret[iter] = coupledSinkMAC[1]; iter++;
                ret[iter] = coupledSinkMAC[2]; iter++;
                ret[iter] = coupledSinkMAC[3]; iter++;
                ret[iter] = coupledSinkMAC[4]; iter++;
                ret[iter] = coupledSinkMAC[5]; iter++;
            }
            else
            {
                ret[iter] = 0x0; iter++;
                ret[iter] = 0x0; iter++;
                ret[iter] = 0x0; iter++;
                ret[iter] = 0x0; iter++;
                ret[iter] = 0x0; iter++;
                ret[iter] = 0x0; iter++;
            }

            return ret;
        }
	}
}
