/*
 * Encodes the device-information subelement, id 0, as three big-endian 16-bit values: a capability
 * bitmap, a TCP port and a maximum average throughput. Parsing splits the bitmap into the display
 * type, taken from its two lowest bits, and one bool per flag. Serialization rebuilds the same
 * bitmap in GetWFDInformation and then writes all six bytes with GetByteOf. Reset supplies the
 * values used when no source bytes are given or when the base range check fails.
 */
using System;

namespace Pritebex.DCWiFiDisplay
{
    public class DCWFDDeviceInfo : DCWFDInfoSubElement
    {
        private enum WFDInfoBitMaps
        {
            TDLSPersistentGroupRevoke = 0x2000,
            TDLSPersistentGroupIntended = 0x1000,
            SourceAudioOnlySupport = 0x0800,
            PrimarySinkNoAudioSupport = 0x0400,
            SyncSupport = 0x0200,
            HDCPSupport = 0x0100,
            PreferConnTDLS = 0x0080,
            WSDSupporte = 0x0040,
            AvailableForWFDSession = 0x0010,
            CoupledSinkSupport = 0x0008,
            CoupledSourceSupport = 0x0004
        }
        
        // variables
        public DCDisplayType type;
        public bool sessionAvailable;
        public bool supportWSD;
        public bool supportHDCP;
        public bool supportSync;
        public bool preferP2P;
        public bool coupledSinkByWFDSource;
        public bool coupledSinkByWFDSink;
        public bool primarySinkNoAudioSupport;
        public bool sourceAudioOnlySupport;
        public bool TDLSPersistentGroupIntended;
        public bool TDLSPersistentGroupRevoke;
        public int tcpPortNumber;
        public int maxAverageThroughput;

        // constructors
        // 1. with source object initialization
        internal DCWFDDeviceInfo(byte[] source, int start, int len)
            : base(6)
        {
            // Fields are set only when the range check passes; otherwise the base calls Reset and
            // the defaults apply.
            InitObjectFromByteArray(source, start, len);
        }
        // 2. default constructor
        internal DCWFDDeviceInfo()
            : base(6)
        {
            Reset();
        }


        // lazy initialization
        protected override bool InitObjectFromByteArray(byte[] displayIEs, int start, int len)
        {
            if (base.InitObjectFromByteArray(displayIEs, start, len) == false)
                return false;

            // Each 16-bit value is assembled high byte first; e.g. bytes 0x00 0x11 give temp
            // 0x0011, which means type value 1 and sessionAvailable true.
            UInt16 temp = 0;
            temp = displayIEs[start];
            start++;
            temp = (UInt16)(((UInt32)(temp)) << 8);
            temp = (UInt16)((UInt32)temp | displayIEs[start]);
            start++;

            tcpPortNumber = displayIEs[start];
            start++;
            tcpPortNumber = (tcpPortNumber << 8);
            tcpPortNumber = (tcpPortNumber | displayIEs[start]);
            start++;

            maxAverageThroughput = displayIEs[start];
            start++;
            maxAverageThroughput = maxAverageThroughput << 8;
            maxAverageThroughput = maxAverageThroughput | displayIEs[start];
            start++;

            // Bit 0x0020 maps to no field, so it is dropped on parse and written as 0.
            type = (DCDisplayType)(temp & 3);
            coupledSinkByWFDSource = ((temp & 0x0004) != 0) ? true : false;
            coupledSinkByWFDSink = ((temp & 0x0008) != 0) ? true : false;
            sessionAvailable = ((temp & 0x0010) != 0) ? true : false;
            supportWSD = ((temp & 0x0040) != 0) ? true : false;
            supportHDCP = ((temp & 0x0100) != 0) ? true : false;
            supportSync = ((temp & 0x0200) != 0) ? true : false;
            // preferP2P is the inverse of bit 0x0080: a clear bit means true, and
            // GetWFDInformation sets the bit only when preferP2P is false.
            preferP2P = ((temp & 0x0080) == 0) ? true : false;

            primarySinkNoAudioSupport  = ((temp & 0x0400) != 0) ? true : false;
            sourceAudioOnlySupport = ((temp & 0x0800) != 0) ? true : false;
            TDLSPersistentGroupIntended = ((temp & 0x1000) != 0) ? true : false;
            TDLSPersistentGroupRevoke = ((temp & 0x2000) != 0) ? true : false;
            return true;
        }

        // reset to original value
        protected override void Reset()
        {
            // With these defaults, GetWFDInformation yields the Source type value ORed with 0x0014
            // (coupled-source bit plus session-available bit); the port is 49152 and the
            // throughput 450.
            type = DCDisplayType.Source;
            sessionAvailable = true;
            supportWSD = false;
            supportHDCP = false;
            supportSync = false;
            preferP2P = true;
            coupledSinkByWFDSource = true;
            coupledSinkByWFDSink = false;
            primarySinkNoAudioSupport = false;
            sourceAudioOnlySupport = false;
            TDLSPersistentGroupIntended = false;
            TDLSPersistentGroupRevoke = false;
            tcpPortNumber = 49152;
            maxAverageThroughput = 450;
        }

        internal override byte SubElementId() 
        {
            byte subelementid = 0;
            return subelementid;
        }
        
        internal override byte[] ToByteArray()
        {
            int iindex;
            UInt16 uitemp;
            byte[] data = null;

            data = base.ToByteArray();
            iindex = 0;

            // Writes bitmap, port and throughput in that order, each as high byte then low byte
            // through GetByteOf; e.g. the default port 49152 (0xC000) becomes 0xC0 0x00.
            uitemp = GetWFDInformation();
            data[iindex] = GetByteOf(uitemp, 0);
            iindex++;
            data[iindex] = GetByteOf(uitemp, 1);
            iindex++;

            // The cast keeps only the low 16 bits of the int field, so only ports 0 to 65535
            // round-trip.
            uitemp = (UInt16)tcpPortNumber;
            data[iindex] = GetByteOf(uitemp, 0);
            iindex++;
            data[iindex] = GetByteOf(uitemp, 1);
            iindex++;

            uitemp = GetDeviceMaxThroughput();
            data[iindex] = GetByteOf(uitemp, 0);
            iindex++;
            data[iindex] = GetByteOf(uitemp, 1);
            iindex++;

            return (data);
        }

        // return device information field
        internal UInt16 GetWFDInformation()
        {
            bool bTrue = true;
            UInt16 uret = 0;
            uret = (UInt16)((UInt32)uret | (UInt16)type);
            if (coupledSinkByWFDSource == bTrue)
                uret |= (UInt16)WFDInfoBitMaps.CoupledSourceSupport;

            if (coupledSinkByWFDSink == bTrue)
                uret |= (UInt16)WFDInfoBitMaps.CoupledSinkSupport;

            if (sessionAvailable == bTrue)
                uret |= (UInt16)WFDInfoBitMaps.AvailableForWFDSession;

            if (supportWSD == bTrue)
                uret |= (UInt16)WFDInfoBitMaps.WSDSupporte;

            if (preferP2P == false)
                uret |= (UInt16)WFDInfoBitMaps.PreferConnTDLS;
            if (supportHDCP == bTrue)
                uret |= (UInt16)WFDInfoBitMaps.HDCPSupport;
            if (supportSync == bTrue)
                uret |= (UInt16)WFDInfoBitMaps.SyncSupport;
            if (primarySinkNoAudioSupport == bTrue)
                uret |= (UInt16)WFDInfoBitMaps.PrimarySinkNoAudioSupport;

            if (sourceAudioOnlySupport == bTrue)
                uret |= (UInt16)WFDInfoBitMaps.SourceAudioOnlySupport;

            if (TDLSPersistentGroupIntended == bTrue)
                uret |= (UInt16)WFDInfoBitMaps.TDLSPersistentGroupIntended;

            if (TDLSPersistentGroupRevoke == bTrue)
                uret |=(UInt16) WFDInfoBitMaps.TDLSPersistentGroupRevoke;
            
            return (uret);
        }

        // return device's max averageThroughput
        internal UInt16 GetDeviceMaxThroughput()
        {
            // Same 16-bit truncation as the port: only 0 to 65535 survives a round trip.
            UInt16 uret = (UInt16)maxAverageThroughput;
            return (uret);
        }
    }
}
