/*
 * Holds one MAC address as a six-byte Wi-Fi Display subelement with id 1. The address is filled
 * either from a byte array or by Reset, which sets it to PhysicalAddress.None. Parsing passes the
 * base class range check first. Serialization writes the address bytes into the six-byte buffer
 * that base.ToByteArray allocates.
 */
using System.Net.NetworkInformation;

namespace Pritebex.DCWiFiDisplay
{
    public class DCWFDAssociatedBSSID : DCWFDInfoSubElement
    {
        // variables
        public PhysicalAddress associatedBSSID;

        // constructors
        // 1. with source object initialization
        internal DCWFDAssociatedBSSID(byte[] source, int start, int len)
            : base(6)
        {
            InitObjectFromByteArray(source, start, len);
        }
        // 2. default constructor
        internal DCWFDAssociatedBSSID()
            : base(6)
        {
            Reset();
        }

        protected override bool InitObjectFromByteArray(byte[] displayIEs, int start, int len)
        {
            if (base.InitObjectFromByteArray(displayIEs, start, len) == false)
                return false;

            // Copies exactly six bytes from start, whatever len says; len only matters to the base
            // range check.
            byte[] t = new byte[6];
            for (int i = 0; i < 6; i++)
            {
                t[i] = displayIEs[start + i];
            }
            associatedBSSID = new PhysicalAddress(t);
            return true;
        }

        protected override void Reset()
        {
            associatedBSSID = PhysicalAddress.None;
        }

        internal override byte SubElementId() 
        {
            byte subelementid = 1;
            return subelementid;
        }

        internal override byte[] ToByteArray()
        {
            int iindex;
            byte[] hwaddr;

            int starti;
            byte[] data = null;

            hwaddr = null;
            data = base.ToByteArray();
            iindex = 0;
            hwaddr = associatedBSSID.GetAddressBytes();

            // An address that is not six bytes long is skipped and leaves the zero-filled base
            // buffer as it is, for example PhysicalAddress.None, which has no bytes.
            if (hwaddr.Length == 6)
            {
                starti = iindex;
                for (iindex = 0; iindex < hwaddr.Length; iindex++)
                {
                    data[starti] = hwaddr[iindex];
                    starti++;
                }
            }
            return (data);
        }
    }
}
