/*
 * Sequential layout with Unicode marshalling lets P/Invoke copy the native row into this struct
 * field by field. Every field's type and size must therefore match the native one, or each later
 * field is read from the wrong offset.
 */
using System.Runtime.InteropServices;

namespace Wcct.WirelessConfiguration.Services
{
    /// <summary>
    /// One interface row as GetIfEntry fills it (MIB_IFROW); the field order is the native one.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct MibIfRow
    {
        /// <summary>
        /// This is an inline buffer of 256 UTF-16 characters, so 512 bytes come before dwIndex; the
        /// string ends at the first null character.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string wszName;
        public uint dwIndex;
        public uint dwType;
        public uint dwMtu;
        public uint dwSpeed;
        public uint dwPhysAddrLen;
        /// <summary>
        /// Only the first dwPhysAddrLen of these 8 bytes hold the address.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] bPhysAddr;
        public uint dwAdminStatus;
        public OldOperationalStatus operStatus;
        public uint dwLastChange;
        public uint dwInOctets;
        public uint dwInUcastPkts;
        public uint dwInNUcastPkts;
        public uint dwInDiscards;
        public uint dwInErrors;
        public uint dwInUnknownProtos;
        public uint dwOutOctets;
        public uint dwOutUcastPkts;
        public uint dwOutNUcastPkts;
        public uint dwOutDiscards;
        public uint dwOutErrors;
        public uint dwOutQLen;
        public uint dwDescrLen;
        /// <summary>
        /// Only the first dwDescrLen bytes hold the description.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public byte[] bDescr;
    }
}
