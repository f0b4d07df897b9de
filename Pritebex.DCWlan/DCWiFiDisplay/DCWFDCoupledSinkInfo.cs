/*
 * Encodes the coupled-sink subelement, id 6: a one-byte status, where bit 0x01 marks coupled and
 * bit 0x02 marks teardown, optionally followed by a six-byte peer MAC. Parsing reads the status
 * byte and takes the address only when the body length is seven. On output, FieldSize grows from
 * the base size of 1 to 7 when a six-byte address is set. base.ToByteArray takes its buffer size
 * from FieldSize, so the status byte and the address are written into one buffer.
 */
using System;
using System.Net.NetworkInformation;

namespace Pritebex.DCWiFiDisplay
{
    public class DCWFDCoupledSinkInfo : DCWFDInfoSubElement
    {
        private enum WFDSinkStatusBitMaps
        {
            TeardownCoupling = 0x02,
            Coupled = 0x01,
        }

        // variables
        public bool coupled;
        public bool teardownCoupling;
        public PhysicalAddress coupledDeviceAddress;

        // constructors
        // 1. with source object initialization
        internal DCWFDCoupledSinkInfo(byte[] source, int start, int len) :
            base(1)
        {
            InitObjectFromByteArray(source, start, len);
        }
        // 2. default constructor
        internal DCWFDCoupledSinkInfo()
            : base(1)
        {
            Reset();
        }


        // lazy initialization
        protected override bool InitObjectFromByteArray(byte[] displayIEs, int start, int len)
        {
            if (base.InitObjectFromByteArray(displayIEs, start, len) == false)
                return false;

            byte t = 0;
            t = displayIEs[start];
            start++;
            // Any other bit of the status byte is ignored.
            coupled = ((t & 0x01) != 0) ? true : false;
            teardownCoupling = ((t & 0x02) != 0) ? true : false;

            // Only a seven-byte body carries the address; with any other len, coupledDeviceAddress
            // keeps whatever value it had.
            if (len == 7)
            {
                byte[] tmp = new byte[6];
                for (int i = 0; i < 6; i++)
                {
                    tmp[i] = displayIEs[start];
                    start++;
                }
                coupledDeviceAddress = new PhysicalAddress(tmp);
            }
            return true;
        }

        // reset to original value
        protected override void Reset()
        {
            coupled = false;
            teardownCoupling = false;
            coupledDeviceAddress = PhysicalAddress.None;
        }

        internal override byte SubElementId() 
        {
            byte subelementid = 6;
            return subelementid;
        }
        /// <summary>
        /// Rebuilds the status byte from the two flags; e.g. coupled true and teardownCoupling
        /// false gives 0x01, and both true give 0x03.
        /// </summary>
        internal byte GetCoupledSinkStatus()
        {
            bool bTrue = true;

            byte ret = 0x00;
            if (coupled == bTrue)
                ret |= (byte)WFDSinkStatusBitMaps.Coupled;
            if (teardownCoupling == bTrue)
                ret |= (byte)WFDSinkStatusBitMaps.TeardownCoupling;

            return ret;
        }

        internal override byte[] ToByteArray()
        {
            int iindex;
            byte[] data = null;
            byte[] macaddr = null;

            data = base.ToByteArray();
            iindex = 0;
            // The status byte always goes first, at index 0; the address, if written, fills
            // indexes 1 to 6.
            data[iindex] = GetCoupledSinkStatus();
            iindex++;
            if (coupledDeviceAddress != PhysicalAddress.None)
            {
                macaddr = coupledDeviceAddress.GetAddressBytes();
                if (macaddr.Length == 6)
                {
                    if (data.Length <= 6)
                        Array.Resize<byte>(ref data, (data.Length + 6));

                    data[iindex] = macaddr[0];
                    iindex++;
                    data[iindex] = macaddr[1];
                    iindex++;
                    data[iindex] = macaddr[2];
                    iindex++;
                    data[iindex] = macaddr[3];
                    iindex++;
                    data[iindex] = macaddr[4];
                    iindex++;
                    data[iindex] = macaddr[5];
                    iindex++;

                }
            }
            return (data);
        }

        /// <summary>
        /// Reports 1, or 7 when coupledDeviceAddress is not PhysicalAddress.None and has six bytes;
        /// ToIEString prints this value as the length and base.ToByteArray sizes the buffer from
        /// it.
        /// </summary>
        internal override byte FieldSize()
        {
            byte val;
            if ((coupledDeviceAddress != PhysicalAddress.None) 
                    && (coupledDeviceAddress.GetAddressBytes().Length == 6))
            {
                val = (byte)(this._fieldSize+6);
            }
            else
            {
                val = this._fieldSize;
            }
            
            return val;
        }
    }
}
