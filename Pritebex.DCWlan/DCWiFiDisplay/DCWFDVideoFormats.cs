/*
 * Holds a video-format sub-element with id 0x03 and converts it between public fields and a fixed
 * 21-byte layout. InitObjectFromByteArray lets the base class check the input first. It then walks
 * forward from start in a fixed order: three 32-bit big-endian mode bitmaps (CEA, VESA, HH), a
 * native-mode selector byte, profile and level bytes, a latency byte, a 16-bit minimum slice size,
 * a 16-bit slice-encoding word and a frame-rate-control byte. ToByteArray writes the same fields
 * back in the same order into the array the base class supplies. Reset clears everything. The
 * private enums hold the bit masks that parsing and writing share, so changing a mask changes both
 * directions at once.
 */
namespace Pritebex.DCWiFiDisplay
{
    /// <summary>
    /// Both constructors pass 21 to the base class. That is exactly the number of bytes read and
    /// written here: three 4-byte bitmaps, four single bytes, two 2-byte words and one final byte.
    /// Any change to the layout must keep that constant in step.
    /// </summary>
    public class DCWFDVideoFormats : DCWFDInfoSubElement
    {
        /// <summary>
        /// One flag per mode bit of the first 32-bit word; a flag is true when its CEABitMaps mask
        /// is set. The masks cover bits 0 through 16 only, so higher bits are dropped on read and
        /// written as zero.
        /// </summary>
        public bool CEAResolutionRefreshRate640x480P60;
        public bool CEAResolutionRefreshRate720x480P60;
        public bool CEAResolutionRefreshRate720x480I60;
        public bool CEAResolutionRefreshRate720x576P50;
        public bool CEAResolutionRefreshRate720x576I50;
        public bool CEAResolutionRefreshRate1280x720P30;
        public bool CEAResolutionRefreshRate1280x720P60;
        public bool CEAResolutionRefreshRate1920x1080P30;
        public bool CEAResolutionRefreshRate1920x1080P60;
        public bool CEAResolutionRefreshRate1920x1080I60;
        public bool CEAResolutionRefreshRate1280x720P25;
        public bool CEAResolutionRefreshRate1280x720P50;
        public bool CEAResolutionRefreshRate1920x1080P25;
        public bool CEAResolutionRefreshRate1920x1080P50;
        public bool CEAResolutionRefreshRate1920x1080I50;
        public bool CEAResolutionRefreshRate1280x720P24;
        public bool CEAResolutionRefreshRate1920x1080P24;

        /// <summary>
        /// Flags for the second 32-bit word, matched to VESABitMaps. Those masks reach bit 29, so
        /// bits 30 and 31 are dropped on read and written as zero.
        /// </summary>
        public bool VESAResolutionRefreshRate800x600P30;
        public bool VESAResolutionRefreshRate800x600P60;
        public bool VESAResolutionRefreshRate1024x768P30;
        public bool VESAResolutionRefreshRate1024x768P60;
        public bool VESAResolutionRefreshRate1152x864P30;
        public bool VESAResolutionRefreshRate1152x864P60;
        public bool VESAResolutionRefreshRate1280x768P30;
        public bool VESAResolutionRefreshRate1280x768P60;
        public bool VESAResolutionRefreshRate1280x800P30;
        public bool VESAResolutionRefreshRate1280x800P60;
        public bool VESAResolutionRefreshRate1360x768P30;
        public bool VESAResolutionRefreshRate1360x768P60;
        public bool VESAResolutionRefreshRate1366x768P30;
        public bool VESAResolutionRefreshRate1366x768P60;
        public bool VESAResolutionRefreshRate1280x1024P30;
        public bool VESAResolutionRefreshRate1280x1024P60;
        public bool VESAResolutionRefreshRate1400x1050P30;
        public bool VESAResolutionRefreshRate1400x1050P60;
        public bool VESAResolutionRefreshRate1440x900P30;
        public bool VESAResolutionRefreshRate1440x900P60;
        public bool VESAResolutionRefreshRate1600x900P30;
        public bool VESAResolutionRefreshRate1600x900P60;
        public bool VESAResolutionRefreshRate1600x1200P30;
        public bool VESAResolutionRefreshRate1600x1200P60;
        public bool VESAResolutionRefreshRate1680x1024P30;
        public bool VESAResolutionRefreshRate1680x1024P60;
        public bool VESAResolutionRefreshRate1680x1050P30;
        public bool VESAResolutionRefreshRate1680x1050P60;
        public bool VESAResolutionRefreshRate1920x1200P30;
        public bool VESAResolutionRefreshRate1920x1200P60;

        /// <summary>
        /// Flags for the third 32-bit word, matched to HHBitMaps. Only bits 0 through 11 are used;
        /// the rest are ignored on read and cleared on write.
        /// </summary>
        public bool HHResolutionRefreshRate800x480P30;
        public bool HHResolutionRefreshRate800x480P60;
        public bool HHResolutionRefreshRate854x480P30;
        public bool HHResolutionRefreshRate854x480P60;
        public bool HHResolutionRefreshRate864x480P30;
        public bool HHResolutionRefreshRate864x480P60;
        public bool HHResolutionRefreshRate640x360P30;
        public bool HHResolutionRefreshRate640x360P60;
        public bool HHResolutionRefreshRate960x540P30;
        public bool HHResolutionRefreshRate960x540P60;
        public bool HHResolutionRefreshRate848x480P30;
        public bool HHResolutionRefreshRate848x480P60;
        
        /// <summary>
        /// Names which mode table the native mode refers to. It is decoded from the single selector
        /// byte that follows the three bitmaps.
        /// </summary>
        public NativeResolutionRefreshRateIndexes nativeResolutionRefreshRateIndex;
        /// <summary>
        /// Bits 0 and 1 of the profile byte, per ProfileBitMaps; other bits of that byte are not
        /// kept.
        /// </summary>
        public bool profileCBP;
        public bool profileCHP;
        /// <summary>
        /// Bits 0 through 4 of the level byte, per LevelBitMaps; bits 5 to 7 are not kept.
        /// </summary>
        public bool LevelsH264L3_1;
        public bool LevelsH264L3_2;
        public bool LevelsH264L4;
        public bool LevelsH264L4_1;
        public bool LevelsH264L4_2;
        /// <summary>
        /// Raw latency byte, 0 to 255 after parsing. ToByteArray casts it to byte, so in the
        /// default unchecked context a larger value keeps only its low 8 bits: 300 is written as
        /// 44.
        /// </summary>
        public int latencyField;
        /// <summary>
        /// Minimum slice size taken from a big-endian 16-bit word, so 0 to 65535 after parsing.
        /// Writing casts it to ushort, which keeps only the low 16 bits.
        /// </summary>
        public int minSliceSizeField;
        /// <summary>
        /// Low 10 bits of the slice-encoding word, so 0 to 1023. The value is stored exactly as
        /// read, with no adjustment.
        /// </summary>
        public int sliceEncodingParAllowedNumberSlicesPerPictureMinus1;
        /// <summary>
        /// Bits 12 to 10 of the slice-encoding word shifted down, so 0 to 7.
        /// </summary>
        public int sliceEncodingParRatioOfMaxMinSliceSize;
        /// <summary>
        /// Bit 0 of the last byte of the block.
        /// </summary>
        public bool videoFrameRateControlSupported;
        /// <summary>
        /// Bits 3 to 1 of the last byte shifted down by one, so 0 to 7.
        /// </summary>
        public int videoFrameRateControlAllowedTimeInterval; 
        /// <summary>
        /// Bit 4 of the last byte of the block.
        /// </summary>
        public bool videoFrameRateControlChangeSupported;
        
        /// <summary>
        /// Parses the 21 bytes starting at displayIEs[start] into the fields and returns true. When
        /// the base check fails it returns false before any field is touched. The return attribute
        /// only sets how the bool is marshaled (as one byte) if the method crosses into native
        /// code. len is used only through the base call; this method indexes 21 consecutive bytes
        /// from start, so a shorter array throws IndexOutOfRangeException and can leave the fields
        /// partly filled.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        override protected bool InitObjectFromByteArray(byte[] displayIEs, int start, int len)
        {

            
            // bitMaps collects each 32-bit bitmap, oneByte the single-byte fields and doubleByte
            // the two 16-bit words.
            uint bitMaps;
            byte oneByte;
            ushort doubleByte;

            // start is a value parameter, so the base call cannot move it; the first bitmap is
            // read from exactly the caller's start.
            if (!base.InitObjectFromByteArray(displayIEs, start, len))
                return false;

            // Builds the first word big-endian: each step shifts the bits already collected up by
            // 8 and ORs in the next byte. Bytes 0x00 0x00 0x01 0x81 give 0x00000181, which sets
            // bits 0, 7 and 8 (640x480p60, 1920x1080p30 and 1920x1080p60).
            bitMaps = 0;
            bitMaps = (uint)displayIEs[start];
            start++;
            bitMaps <<= 8;

            bitMaps |= (uint)displayIEs[start];
            start++;
            bitMaps <<= 8;
            bitMaps |= (uint)displayIEs[start];
            start++;
            bitMaps <<= 8;
            bitMaps |= (uint)displayIEs[start];
            start++;

            // Each flag is the word ANDed with its mask, compared with zero. The uint cast on the
            // enum mask is what lets it combine with bitMaps.
            CEAResolutionRefreshRate640x480P60 = (((uint)(bitMaps & ((uint)CEABitMaps.CEAResolutionRefreshRate640x480P60)))!=0);
            CEAResolutionRefreshRate720x480P60 = (((uint)(bitMaps & ((uint)CEABitMaps.CEAResolutionRefreshRate720x480P60)))!=0);
            CEAResolutionRefreshRate720x480I60 = (((uint)(bitMaps & ((uint)CEABitMaps.CEAResolutionRefreshRate720x480I60)))!=0);
            CEAResolutionRefreshRate720x576P50 = (((uint)(bitMaps & ((uint)CEABitMaps.CEAResolutionRefreshRate720x576P50)))!=0);
            CEAResolutionRefreshRate720x576I50 = (((uint)(bitMaps & ((uint)CEABitMaps.CEAResolutionRefreshRate720x576I50)))!=0);
            CEAResolutionRefreshRate1280x720P30 = (((uint)(bitMaps & ((uint)CEABitMaps.CEAResolutionRefreshRate1280x720P30)))!=0);
            CEAResolutionRefreshRate1280x720P60 = (((uint)(bitMaps & ((uint)CEABitMaps.CEAResolutionRefreshRate1280x720P60)))!=0);
            CEAResolutionRefreshRate1920x1080P30 = (((uint)(bitMaps & ((uint)CEABitMaps.CEAResolutionRefreshRate1920x1080P30)))!=0);
            CEAResolutionRefreshRate1920x1080P60 = (((uint)(bitMaps & ((uint)CEABitMaps.CEAResolutionRefreshRate1920x1080P60)))!=0);
            CEAResolutionRefreshRate1920x1080I60 = (((uint)(bitMaps & ((uint)CEABitMaps.CEAResolutionRefreshRate1920x1080I60)))!=0);
            CEAResolutionRefreshRate1280x720P25 = (((uint)(bitMaps & ((uint)CEABitMaps.CEAResolutionRefreshRate1280x720P25)))!=0);
            CEAResolutionRefreshRate1280x720P50 = (((uint)(bitMaps & ((uint)CEABitMaps.CEAResolutionRefreshRate1280x720P50)))!=0);
            CEAResolutionRefreshRate1920x1080P25 = (((uint)(bitMaps & ((uint)CEABitMaps.CEAResolutionRefreshRate1920x1080P25)))!=0);
            CEAResolutionRefreshRate1920x1080P50 = (((uint)(bitMaps & ((uint)CEABitMaps.CEAResolutionRefreshRate1920x1080P50)))!=0);
            CEAResolutionRefreshRate1920x1080I50 = (((uint)(bitMaps & ((uint)CEABitMaps.CEAResolutionRefreshRate1920x1080I50)))!=0);
            CEAResolutionRefreshRate1280x720P24 = (((uint)(bitMaps & ((uint)CEABitMaps.CEAResolutionRefreshRate1280x720P24)))!=0);
            CEAResolutionRefreshRate1920x1080P24 = (((uint)(bitMaps & ((uint)CEABitMaps.CEAResolutionRefreshRate1920x1080P24)))!=0);

            // Second word, assembled the same way from the next four bytes, for the VESA masks.
            bitMaps = 0;
            bitMaps = (uint)displayIEs[start];
            start++;
            bitMaps <<= 8;
            bitMaps |= (uint)displayIEs[start];
            start++;
            bitMaps <<= 8;
            bitMaps |= (uint)displayIEs[start];
            start++;
            bitMaps <<= 8;
            bitMaps |= (uint)displayIEs[start];
            start++;

            // Example: bytes 0x00 0x00 0x00 0x0C give 0x0000000C, so only the 1024x768 flags at 30
            // and 60 become true.
            VESAResolutionRefreshRate800x600P30 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate800x600P30)))!=0);
            VESAResolutionRefreshRate800x600P60 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate800x600P60)))!=0);
            VESAResolutionRefreshRate1024x768P30 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1024x768P30)))!=0);
            VESAResolutionRefreshRate1024x768P60 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1024x768P60)))!=0);
            VESAResolutionRefreshRate1152x864P30 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1152x864P30)))!=0);
            VESAResolutionRefreshRate1152x864P60 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1152x864P60)))!=0);
            VESAResolutionRefreshRate1280x768P30 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1280x768P30)))!=0);
            VESAResolutionRefreshRate1280x768P60 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1280x768P60)))!=0);
            VESAResolutionRefreshRate1280x800P30 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1280x800P30)))!=0);
            VESAResolutionRefreshRate1280x800P60 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1280x800P60)))!=0);
            VESAResolutionRefreshRate1360x768P30 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1360x768P30)))!=0);
            VESAResolutionRefreshRate1360x768P60 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1360x768P60)))!=0);
            VESAResolutionRefreshRate1366x768P30 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1366x768P30)))!=0);
            VESAResolutionRefreshRate1366x768P60 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1366x768P60)))!=0);
            VESAResolutionRefreshRate1280x1024P30 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1280x1024P30)))!=0);
            VESAResolutionRefreshRate1280x1024P60 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1280x1024P60)))!=0);
            VESAResolutionRefreshRate1400x1050P30 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1400x1050P30)))!=0);
            VESAResolutionRefreshRate1400x1050P60 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1400x1050P60)))!=0);
            VESAResolutionRefreshRate1440x900P30 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1440x900P30)))!=0);
            VESAResolutionRefreshRate1440x900P60 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1440x900P60)))!=0);
            VESAResolutionRefreshRate1600x900P30 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1600x900P30)))!=0);
            VESAResolutionRefreshRate1600x900P60 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1600x900P60)))!=0);
            VESAResolutionRefreshRate1600x1200P30 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1600x1200P30)))!=0);
            VESAResolutionRefreshRate1600x1200P60 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1600x1200P60)))!=0);
            VESAResolutionRefreshRate1680x1024P30 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1680x1024P30)))!=0);
            VESAResolutionRefreshRate1680x1024P60 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1680x1024P60)))!=0);
            VESAResolutionRefreshRate1680x1050P30 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1680x1050P30)))!=0);
            VESAResolutionRefreshRate1680x1050P60 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1680x1050P60)))!=0);
            VESAResolutionRefreshRate1920x1200P30 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1920x1200P30)))!=0);
            VESAResolutionRefreshRate1920x1200P60 = (((uint)(bitMaps & ((uint)VESABitMaps.VESAResolutionRefreshRate1920x1200P60)))!=0);

            // Third word, assembled the same way from the next four bytes, for the HH masks.
            bitMaps = 0;
            bitMaps = (uint)displayIEs[start];
            start++;
            bitMaps <<= 8;
            bitMaps |= (uint)displayIEs[start];
            start++;
            bitMaps <<= 8;
            bitMaps |= (uint)displayIEs[start];
            start++;
            bitMaps <<= 8;
            bitMaps |= (uint)displayIEs[start];
            start++;
            
            // Only bits 0 through 11 are tested. For bytes 0x00 0x00 0x08 0x00 the word is 0x800,
            // and only 848x480p60 is true.
            HHResolutionRefreshRate800x480P30 = (((uint)(bitMaps & ((uint)HHBitMaps.HHResolutionRefreshRate800x480P30)))!=0);
            HHResolutionRefreshRate800x480P60 = (((uint)(bitMaps & ((uint)HHBitMaps.HHResolutionRefreshRate800x480P60)))!=0);
            HHResolutionRefreshRate854x480P30 = (((uint)(bitMaps & ((uint)HHBitMaps.HHResolutionRefreshRate854x480P30)))!=0);
            HHResolutionRefreshRate854x480P60 = (((uint)(bitMaps & ((uint)HHBitMaps.HHResolutionRefreshRate854x480P60)))!=0);
            HHResolutionRefreshRate864x480P30 = (((uint)(bitMaps & ((uint)HHBitMaps.HHResolutionRefreshRate864x480P30)))!=0);
            HHResolutionRefreshRate864x480P60 = (((uint)(bitMaps & ((uint)HHBitMaps.HHResolutionRefreshRate864x480P60)))!=0);
            HHResolutionRefreshRate640x360P30 = (((uint)(bitMaps & ((uint)HHBitMaps.HHResolutionRefreshRate640x360P30)))!=0);
            HHResolutionRefreshRate640x360P60 = (((uint)(bitMaps & ((uint)HHBitMaps.HHResolutionRefreshRate640x360P60)))!=0);
            HHResolutionRefreshRate960x540P30 = (((uint)(bitMaps & ((uint)HHBitMaps.HHResolutionRefreshRate960x540P30)))!=0);
            HHResolutionRefreshRate960x540P60 = (((uint)(bitMaps & ((uint)HHBitMaps.HHResolutionRefreshRate960x540P60)))!=0);
            HHResolutionRefreshRate848x480P30 = (((uint)(bitMaps & ((uint)HHBitMaps.HHResolutionRefreshRate848x480P30)))!=0);
            HHResolutionRefreshRate848x480P60 = (((uint)(bitMaps & ((uint)HHBitMaps.HHResolutionRefreshRate848x480P60)))!=0);

            // Native selector byte, the 13th byte of the block.
            oneByte = displayIEs[start];
            start++;

            // Bit 0 is checked before bit 1, so 0x03 decodes as VESA and 0x02 as HH. 0x00, or any
            // value with neither bit set, decodes as CEA. The other bits of this byte are
            // discarded and not written back.
            if ((oneByte & 0x01) == 0x01)
                nativeResolutionRefreshRateIndex = NativeResolutionRefreshRateIndexes.IndexToVESA;
            else if ((oneByte & 0x02) == 0x02)
                nativeResolutionRefreshRateIndex = NativeResolutionRefreshRateIndexes.IndexToHH;
            else
                nativeResolutionRefreshRateIndex = NativeResolutionRefreshRateIndexes.IndexToCEA;

            // Profile byte: bit 0 sets profileCBP and bit 1 sets profileCHP, so 0x03 sets both.
            oneByte = displayIEs[start];
            start++;
            profileCBP = (((uint)(oneByte & ((uint)ProfileBitMaps.ProfileCBP)))!=0);
            profileCHP = (((uint)(oneByte & ((uint)ProfileBitMaps.ProfileCHP)))!=0);

            // Level byte: for example, 0x05 sets LevelsH264L3_1 and LevelsH264L4 and leaves the
            // other three false.
            oneByte = displayIEs[start];
            start++;
            LevelsH264L3_1 = (((uint)(oneByte & ((uint)LevelBitMaps.Level3_1)))!=0);
            LevelsH264L3_2 = (((uint)(oneByte & ((uint)LevelBitMaps.level3_2)))!=0);
            LevelsH264L4 = (((uint)(oneByte & ((uint)LevelBitMaps.Level4)))!=0);
            LevelsH264L4_1 = (((uint)(oneByte & ((uint)LevelBitMaps.Level4_1)))!=0);
            LevelsH264L4_2 = (((uint)(oneByte & ((uint)LevelBitMaps.Level4_2)))!=0);

            // Latency is stored as the raw byte value, with no scaling.
            oneByte = displayIEs[start];
            start++;
            latencyField = oneByte;

            // Minimum slice size, big-endian: bytes 0x01 0x00 give 256. The value is below 256
            // before the shift, so shifting the ushort by 8 loses nothing.
            doubleByte = 0;
            doubleByte = (ushort)displayIEs[start];
            start++;

            doubleByte<<=8;
            doubleByte |= displayIEs[start];
            start++;

            minSliceSizeField = doubleByte;

            // Slice-encoding word, read big-endian like the others and then split by
            // SliceEncodingBitMaps.
            doubleByte = 0;
            doubleByte = (ushort)displayIEs[start];
            start++;

            doubleByte<<=8;
            doubleByte |= (ushort)displayIEs[start];
            start++;
            // Example: bytes 0x0C 0x05 form 0x0C05. Masking with 0x3FF leaves 5 here; masking with
            // 0x1C00 leaves 0x0C00, which the next line shifts down to 3. Bits 15 to 13 are
            // ignored.
            sliceEncodingParAllowedNumberSlicesPerPictureMinus1 = (int)(doubleByte & (ushort)SliceEncodingBitMaps.MaxSlicesPerPicture);
            // The int cast is applied before the shift by 10, which moves bits 12-10 down to bits
            // 2-0.
            sliceEncodingParRatioOfMaxMinSliceSize = (int)(doubleByte & (ushort)SliceEncodingBitMaps.RatioMaxMin)>>10;

            // Frame-rate-control byte, the last of the 21.
            oneByte = displayIEs[start];
            start++;

            // Example: 0x1B sets this flag through bit 0. The interval becomes (0x1B & 0x0E) >> 1
            // = 0x0A >> 1 = 5, and bit 4 sets the change flag.
            videoFrameRateControlSupported = ((((uint)(oneByte&(uint)VideoFrameControlBitMaps.VideoFrameSupporte))!=0));

            videoFrameRateControlAllowedTimeInterval = (int)(((uint)(oneByte&(uint)VideoFrameControlBitMaps.AllowedTimeInterval))>>1);
            

             videoFrameRateControlChangeSupported = ((((uint)(oneByte&(uint)VideoFrameControlBitMaps.SupportFrameRateChange))!=0));
            



            // start has been advanced only locally, so callers cannot learn from this method how
            // many bytes were consumed.
            return true;
        }
        /// <summary>
        /// Clears every flag and number to false or zero and sets the native index to IndexToCEA,
        /// which is what a selector byte of 0 decodes to. As a result, every value ToByteArray
        /// derives from a reset object is zero.
        /// </summary>
        override protected void Reset()
        {
            CEAResolutionRefreshRate640x480P60= false;
            CEAResolutionRefreshRate720x480P60 = false;
            CEAResolutionRefreshRate720x480I60 = false;
            CEAResolutionRefreshRate720x576P50 = false;
            CEAResolutionRefreshRate720x576I50= false;
            CEAResolutionRefreshRate1280x720P30 = false;
            CEAResolutionRefreshRate1280x720P60 = false;
            CEAResolutionRefreshRate1920x1080P30 = false;
            CEAResolutionRefreshRate1920x1080P60 = false;
            CEAResolutionRefreshRate1920x1080I60 = false;
            CEAResolutionRefreshRate1280x720P25 = false;
            CEAResolutionRefreshRate1280x720P50 = false;
            CEAResolutionRefreshRate1920x1080P25 = false;
            CEAResolutionRefreshRate1920x1080P50 = false;
            CEAResolutionRefreshRate1920x1080I50 = false;
            CEAResolutionRefreshRate1280x720P24 = false;
            CEAResolutionRefreshRate1920x1080P24 = false;

            VESAResolutionRefreshRate800x600P30 = false;
            VESAResolutionRefreshRate800x600P60 = false;
            VESAResolutionRefreshRate1024x768P30 = false;
            VESAResolutionRefreshRate1024x768P60 = false;
            VESAResolutionRefreshRate1152x864P30 = false;
            VESAResolutionRefreshRate1152x864P60 = false;
            VESAResolutionRefreshRate1280x768P30 = false;
            VESAResolutionRefreshRate1280x768P60 = false;
            VESAResolutionRefreshRate1280x800P30 = false;
            VESAResolutionRefreshRate1280x800P60 = false;
            VESAResolutionRefreshRate1360x768P30 = false;
            VESAResolutionRefreshRate1360x768P60 = false;
            VESAResolutionRefreshRate1366x768P30 = false;
            VESAResolutionRefreshRate1366x768P60 = false;
            VESAResolutionRefreshRate1280x1024P30 = false;
            VESAResolutionRefreshRate1280x1024P60 = false;
            VESAResolutionRefreshRate1400x1050P30 = false;
            VESAResolutionRefreshRate1400x1050P60 = false;
            VESAResolutionRefreshRate1440x900P30 = false;
            VESAResolutionRefreshRate1440x900P60 = false;
            VESAResolutionRefreshRate1600x900P30 = false;
            VESAResolutionRefreshRate1600x900P60 = false;
            VESAResolutionRefreshRate1600x1200P30 = false;
            VESAResolutionRefreshRate1600x1200P60 = false;
            VESAResolutionRefreshRate1680x1024P30 = false;
            VESAResolutionRefreshRate1680x1024P60 = false;
            VESAResolutionRefreshRate1680x1050P30 = false;
            VESAResolutionRefreshRate1680x1050P60 = false;
            VESAResolutionRefreshRate1920x1200P30 = false;
            VESAResolutionRefreshRate1920x1200P60 = false;

            HHResolutionRefreshRate800x480P30 = false;
            HHResolutionRefreshRate800x480P60 = false;
            HHResolutionRefreshRate854x480P30 = false;
            HHResolutionRefreshRate854x480P60 = false;
            HHResolutionRefreshRate864x480P30 = false;
            HHResolutionRefreshRate864x480P60 = false;
            HHResolutionRefreshRate640x360P30 = false;
            HHResolutionRefreshRate640x360P60 = false;
            HHResolutionRefreshRate960x540P30 = false;
            HHResolutionRefreshRate960x540P60 = false;
            HHResolutionRefreshRate848x480P30 = false;
            HHResolutionRefreshRate848x480P60 = false;

            nativeResolutionRefreshRateIndex = NativeResolutionRefreshRateIndexes.IndexToCEA;
            profileCBP = false;
            profileCHP = false;
            LevelsH264L3_1 = false;
            LevelsH264L3_2 = false;
            LevelsH264L4 = false;
            LevelsH264L4_1 = false;
            LevelsH264L4_2 = false;
            latencyField = 0;
            minSliceSizeField = 0;
            sliceEncodingParAllowedNumberSlicesPerPictureMinus1 = 0;
            sliceEncodingParRatioOfMaxMinSliceSize = 0;
           
            videoFrameRateControlSupported = false;
            videoFrameRateControlAllowedTimeInterval = 0;
            videoFrameRateControlChangeSupported = false;
            

        }
        /// <summary>
        /// Builds an object straight from a received block by calling InitObjectFromByteArray. Its
        /// true/false result is discarded, so if the base check fails the fields keep their type
        /// defaults and the caller gets no signal.
        /// </summary>
        internal DCWFDVideoFormats(byte[] source, int start ,int len):base(21)
        {
            this.InitObjectFromByteArray(source,start,len);         
        }
        
        /// <summary>
        /// Builds an empty object for the caller to fill in before ToByteArray; Reset sets the
        /// native index to IndexToCEA explicitly.
        /// </summary>
        internal DCWFDVideoFormats():base(21)
        {
            this.Reset();
        }
        /// <summary>
        /// Fixed identifier 0x03 for this sub-element type; it does not depend on any field.
        /// </summary>
        internal override byte SubElementId()
        {
            return 0x03;
        }
        /// <summary>
        /// Writes the fields into the array from the base class: 21 bytes from index 0, in the same
        /// order InitObjectFromByteArray reads them. Values outside a field's bit range are cut
        /// down by masks or casts rather than rejected, so such a field comes back changed after a
        /// write and re-read.
        /// </summary>
        internal override  byte[] ToByteArray()
        {
            


            // tv is just true, so each '== tv' test is the same as testing the flag directly.
            bool tv=true;
            uint bitMaps;
            int index;
            
            byte oneByte;
            
            byte[]tmpMessage;

            // Writing starts at index 0 of the base array, so that array must already hold at
            // least 21 bytes; the constructors pass 21 to the base.
            tmpMessage = base.ToByteArray();
            
            
            index=0;
           
            // The CEA word is rebuilt by ORing in the mask of each true flag. With only 640x480p60
            // and 1920x1080p60 true it becomes 0x101.
            bitMaps=0;
            if(this.CEAResolutionRefreshRate640x480P60==tv)
                bitMaps |= (uint)CEABitMaps.CEAResolutionRefreshRate640x480P60;
            if(this.CEAResolutionRefreshRate720x480P60==tv)
                bitMaps |= (uint)CEABitMaps.CEAResolutionRefreshRate720x480P60;
            if(this.CEAResolutionRefreshRate720x480I60==tv)
                bitMaps |= (uint)CEABitMaps.CEAResolutionRefreshRate720x480I60;
            if(this.CEAResolutionRefreshRate720x576P50==tv)
                bitMaps |=(uint)CEABitMaps.CEAResolutionRefreshRate720x576P50;
            if(this.CEAResolutionRefreshRate720x576I50==tv)
                bitMaps |= (uint)CEABitMaps.CEAResolutionRefreshRate720x576I50;
            if(this.CEAResolutionRefreshRate1280x720P30==tv)
                bitMaps |= (uint)CEABitMaps.CEAResolutionRefreshRate1280x720P30;
            if(this.CEAResolutionRefreshRate1280x720P60==tv)
                bitMaps |= (uint)CEABitMaps.CEAResolutionRefreshRate1280x720P60;
            if(this.CEAResolutionRefreshRate1920x1080P30==tv)
                bitMaps |= (uint)CEABitMaps.CEAResolutionRefreshRate1920x1080P30;
            if(this.CEAResolutionRefreshRate1920x1080P60==tv)
                bitMaps |= (uint)CEABitMaps.CEAResolutionRefreshRate1920x1080P60;
            if(this.CEAResolutionRefreshRate1920x1080I60==tv)
                bitMaps |= (uint)CEABitMaps.CEAResolutionRefreshRate1920x1080I60;
            if(this.CEAResolutionRefreshRate1280x720P25==tv)
                bitMaps |= (uint)CEABitMaps.CEAResolutionRefreshRate1280x720P25;
            if(this.CEAResolutionRefreshRate1280x720P50==tv)
                bitMaps |= (uint)CEABitMaps.CEAResolutionRefreshRate1280x720P50;
            if(this.CEAResolutionRefreshRate1920x1080P25==tv)
                bitMaps |= (uint)CEABitMaps.CEAResolutionRefreshRate1920x1080P25;
            if(this.CEAResolutionRefreshRate1920x1080P50==tv)
                bitMaps |= (uint)CEABitMaps.CEAResolutionRefreshRate1920x1080P50;
            if(this.CEAResolutionRefreshRate1920x1080I50==tv)
                bitMaps |= (uint)CEABitMaps.CEAResolutionRefreshRate1920x1080I50;
            if(this.CEAResolutionRefreshRate1280x720P24==tv)
                bitMaps |= (uint)CEABitMaps.CEAResolutionRefreshRate1280x720P24;
            if(this.CEAResolutionRefreshRate1920x1080P24==tv)
                bitMaps |= (uint)CEABitMaps.CEAResolutionRefreshRate1920x1080P24;

            // The reader shifts the first byte up to bits 31-24. For output to parse back
            // unchanged, GetByteOf with index 0 must therefore give the most significant byte. The
            // same order applies to every 32- and 16-bit value written below.
            tmpMessage[index]=GetByteOf(bitMaps,0);
            index++;
            tmpMessage[index]=GetByteOf(bitMaps,1);
            index++;
            tmpMessage[index]=GetByteOf(bitMaps,2);
            index++;
            tmpMessage[index]=GetByteOf(bitMaps,3);
            index++;

            // VESA word, built the same way and written to the next four bytes.
            bitMaps=0;
            if(this.VESAResolutionRefreshRate800x600P30==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate800x600P30;
            if(this.VESAResolutionRefreshRate800x600P60==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate800x600P60;
            if(this.VESAResolutionRefreshRate1024x768P30==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1024x768P30;
            if(this.VESAResolutionRefreshRate1024x768P60==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1024x768P60;
            if(this.VESAResolutionRefreshRate1152x864P30==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1152x864P30;
            if(this.VESAResolutionRefreshRate1152x864P60==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1152x864P60;
            if(this.VESAResolutionRefreshRate1280x768P30==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1280x768P30;
            if(this.VESAResolutionRefreshRate1280x768P60==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1280x768P60;
            if(this.VESAResolutionRefreshRate1280x800P30==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1280x800P30;
            if(this.VESAResolutionRefreshRate1280x800P60==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1280x800P60;
            if(this.VESAResolutionRefreshRate1360x768P30==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1360x768P30;
            if(this.VESAResolutionRefreshRate1360x768P60==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1360x768P60;
            if(this.VESAResolutionRefreshRate1366x768P30==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1366x768P30;
            if(this.VESAResolutionRefreshRate1366x768P60==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1366x768P60;
            if(this.VESAResolutionRefreshRate1280x1024P30==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1280x1024P30;
            if(this.VESAResolutionRefreshRate1280x1024P60==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1280x1024P60;
            if(this.VESAResolutionRefreshRate1400x1050P30==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1400x1050P30;
            if(this.VESAResolutionRefreshRate1400x1050P60==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1400x1050P60;
            if(this.VESAResolutionRefreshRate1440x900P30==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1440x900P30;
            if(this.VESAResolutionRefreshRate1440x900P60==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1440x900P60;
            if(this.VESAResolutionRefreshRate1600x900P30==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1600x900P30;
            if(this.VESAResolutionRefreshRate1600x900P60==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1600x900P60;
            if(this.VESAResolutionRefreshRate1600x1200P30==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1600x1200P30;
            if(this.VESAResolutionRefreshRate1600x1200P60==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1600x1200P60;
            if(this.VESAResolutionRefreshRate1680x1024P30==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1680x1024P30;
            if(this.VESAResolutionRefreshRate1680x1024P60==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1680x1024P60;
            if(this.VESAResolutionRefreshRate1680x1050P30==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1680x1050P30;
            if(this.VESAResolutionRefreshRate1680x1050P60==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1680x1050P60;
            if(this.VESAResolutionRefreshRate1920x1200P30==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1920x1200P30;
            if(this.VESAResolutionRefreshRate1920x1200P60==tv)
                bitMaps |= (uint)VESABitMaps.VESAResolutionRefreshRate1920x1200P60;

            tmpMessage[index]=GetByteOf(bitMaps,0);
            index++;
            tmpMessage[index]=GetByteOf(bitMaps,1);
            index++;
            tmpMessage[index]=GetByteOf(bitMaps,2);
            index++;
            tmpMessage[index]=GetByteOf(bitMaps,3);
            index++;


            // HH word, built the same way and written to the next four bytes.
            bitMaps=0;
            if(this.HHResolutionRefreshRate800x480P30==tv)
                bitMaps |= (uint)HHBitMaps.HHResolutionRefreshRate800x480P30;
            if(this.HHResolutionRefreshRate800x480P60==tv)
                bitMaps |= (uint)HHBitMaps.HHResolutionRefreshRate800x480P60;
            if(this.HHResolutionRefreshRate854x480P30==tv)
                bitMaps |= (uint)HHBitMaps.HHResolutionRefreshRate854x480P30;
            if(this.HHResolutionRefreshRate854x480P60==tv)
                bitMaps |= (uint)HHBitMaps.HHResolutionRefreshRate854x480P60;
            if(this.HHResolutionRefreshRate864x480P30==tv)
                bitMaps |= (uint)HHBitMaps.HHResolutionRefreshRate864x480P30;
            if(this.HHResolutionRefreshRate864x480P60==tv)
                bitMaps |= (uint)HHBitMaps.HHResolutionRefreshRate864x480P60;
            if(this.HHResolutionRefreshRate640x360P30==tv)
                bitMaps |= (uint)HHBitMaps.HHResolutionRefreshRate640x360P30;
            if(this.HHResolutionRefreshRate640x360P60==tv)
                bitMaps |= (uint)HHBitMaps.HHResolutionRefreshRate640x360P60;
            if(this.HHResolutionRefreshRate960x540P30==tv)
                bitMaps |= (uint)HHBitMaps.HHResolutionRefreshRate960x540P30;
            if(this.HHResolutionRefreshRate960x540P60==tv)
                bitMaps |= (uint)HHBitMaps.HHResolutionRefreshRate960x540P60;
            if(this.HHResolutionRefreshRate848x480P30==tv)
                bitMaps |= (uint)HHBitMaps.HHResolutionRefreshRate848x480P30;
            if(this.HHResolutionRefreshRate848x480P60==tv)
                bitMaps |= (uint)HHBitMaps.HHResolutionRefreshRate848x480P60;

             tmpMessage[index]=GetByteOf(bitMaps,0);
            index++;
            tmpMessage[index]=GetByteOf(bitMaps,1);
            index++;
            tmpMessage[index]=GetByteOf(bitMaps,2);
            index++;
            tmpMessage[index]=GetByteOf(bitMaps,3);
            index++;


            // Selector byte: VESA is written as 0x01, HH as 0x02 and CEA as 0, so each value
            // decodes back to the same enum member.
            oneByte=0;
             if(nativeResolutionRefreshRateIndex == NativeResolutionRefreshRateIndexes.IndexToVESA)
                 oneByte= 0x01;
             else if (nativeResolutionRefreshRateIndex == NativeResolutionRefreshRateIndexes.IndexToHH)
                oneByte = 0x02;
             else
                oneByte=0;

             tmpMessage[index]=oneByte;
            index++;


            // Profile byte built from the two profile flags; it is 0x03 when both are true.
            oneByte=0;
            if(profileCBP==tv)
                oneByte |=(byte)ProfileBitMaps.ProfileCBP;
           if(profileCHP==tv)
                oneByte |=(byte)ProfileBitMaps.ProfileCHP;
 
             tmpMessage[index]=oneByte;
            index++;


             // Level byte built from the five level flags, in bits 0 to 4.
             oneByte=0;
           if(LevelsH264L3_1==tv)
                oneByte |=(byte)LevelBitMaps.Level3_1;
           if(LevelsH264L3_2==tv)
                oneByte |=(byte)LevelBitMaps.level3_2;
           if(LevelsH264L4==tv)
                oneByte |=(byte)LevelBitMaps.Level4;
           if(LevelsH264L4_1==tv)
                oneByte |=(byte)LevelBitMaps.Level4_1;
           if(LevelsH264L4_2==tv)
                oneByte |=(byte)LevelBitMaps.Level4_2;

                
            
             tmpMessage[index]=oneByte;
            index++;

            
                // Only the low 8 bits of latencyField reach the output.
                oneByte = (byte)this.latencyField;
            tmpMessage[index]=oneByte;
            index++;


            
               // The ushort cast cuts minSliceSizeField to 16 bits before it is written as two
               // bytes; 70000 would be written as 4464.
               tmpMessage[index]=GetByteOf((ushort)minSliceSizeField,0);
            index++;

              
               tmpMessage[index]=GetByteOf((ushort)minSliceSizeField,1);
            index++;


            // tmpVal reassembles the slice-encoding word: the slice value in bits 9-0 and the
            // ratio in bits 12-10.
            ushort tmpVal = 0;


            // The ratio is shifted before it is masked, so values above 7 lose their upper bits.
            // For example, 9 becomes 0x2400, the mask leaves 0x0400, and a later read gives 1.
            ushort rat = (ushort)((ushort)sliceEncodingParRatioOfMaxMinSliceSize << 10);
            // A slice value above 1023 is cut to its low 10 bits here, so 1024 is written as 0.
            tmpVal |= (ushort)((ushort)sliceEncodingParAllowedNumberSlicesPerPictureMinus1 & (ushort)SliceEncodingBitMaps.MaxSlicesPerPicture);
            tmpVal |= (ushort)((ushort)rat & (ushort)SliceEncodingBitMaps.RatioMaxMin);

            tmpMessage[index]=GetByteOf(tmpVal,0);
            index++;

              
               tmpMessage[index]=GetByteOf(tmpVal,1);
            index++;

            
        
            // Last byte: supported flag in bit 0, interval in bits 3-1, change flag in bit 4.
            oneByte = 0;
            if (videoFrameRateControlSupported == tv)
                oneByte |= (byte)VideoFrameControlBitMaps.VideoFrameSupporte;
                
                // This line is outside the if above, which has no braces, so the interval is
                // written whether or not videoFrameRateControlSupported is true. The shift and
                // mask keep three bits: interval 9 becomes 18, is masked to 0x02, and reads back
                // as 1.
                oneByte |= (byte)((byte)(videoFrameRateControlAllowedTimeInterval << 1) & (byte)VideoFrameControlBitMaps.AllowedTimeInterval);
            
            if(videoFrameRateControlChangeSupported==tv)
                oneByte |= (byte)VideoFrameControlBitMaps.SupportFrameRateChange;
            
            tmpMessage[index]=oneByte;
            index++;

            // Returns the array the base class supplied, now with the 21 bytes filled in.
            return(tmpMessage);
        }

        /// <summary>
        /// Masks for the first word; only the numeric bit matters on the wire. Each mask pairs by
        /// name with a field in the read, write and Reset code, so a new mode needs a field, a mask
        /// and lines in all three methods.
        /// </summary>
        enum CEABitMaps
        {
            CEAResolutionRefreshRate1920x1080P24 = 0x010000, // bit 16 × 1920 × 1080   24p Support;	
            CEAResolutionRefreshRate1280x720P24 = 0x008000, // bit 15 × 1280 × 720   24p Support;		
            CEAResolutionRefreshRate1920x1080I50 = 0x004000, // bit 14 × 1920 × 1080   50i Support;	
            CEAResolutionRefreshRate1920x1080P50 = 0x002000, // bit 13 ×1920 × 1080   50p Support;	 
            CEAResolutionRefreshRate1920x1080P25 = 0x001000, // bit 12 × 1920 x 1080    25p Support;
            CEAResolutionRefreshRate1280x720P50 = 0x000800, // bit 11 × 1280 × 720   50p Support;
            CEAResolutionRefreshRate1280x720P25 = 0x000400, // bit 10 × 1280 x 720    25p Support;
            CEAResolutionRefreshRate1920x1080I60 = 0x000200, // bit 9 × 1920 × 1080   60i Support;
            CEAResolutionRefreshRate1920x1080P60 = 0x000100, // bit 8 × 1920 × 1080   60p Support;	 
            CEAResolutionRefreshRate1920x1080P30 = 0x000080, // bit 7 × 1920 × 1080   30p Support;
            CEAResolutionRefreshRate1280x720P60 = 0x000040, // bit 6 × 1280 × 720   60p Support;
            CEAResolutionRefreshRate1280x720P30 = 0x000020, // bit 5 × 1280 × 720  30p Support;
            CEAResolutionRefreshRate720x576I50 = 0x000010, // bit 4 × 720 × 576   50i Support;
            CEAResolutionRefreshRate720x576P50 = 0x000008, // bit 3 × 720 × 576   50p Support;
            CEAResolutionRefreshRate720x480I60 = 0x000004, // bit 2 ×720 × 480   60i Support;
            CEAResolutionRefreshRate720x480P60 = 0x000002, // bit 1 × 720 × 480   60p Support;
            CEAResolutionRefreshRate640x480P60 = 0x000001, // bit 0 × 640 × 480   60p Support;
            
        }

        /// <summary>
        /// Masks for the second word, bits 0 through 29.
        /// </summary>
        enum VESABitMaps
        {
            VESAResolutionRefreshRate1920x1200P60 = 0x20000000, //bit  29  ×  1920  ×  1200  60p
            VESAResolutionRefreshRate1920x1200P30 = 0x10000000, //bit  28  ×  1920  ×  1200  30p
            VESAResolutionRefreshRate1680x1050P60 = 0x8000000, // bit	27	×	1680	×	1050	60p
            VESAResolutionRefreshRate1680x1050P30 = 0x4000000, //bit	26	×	1680	×	1050	30p
            VESAResolutionRefreshRate1680x1024P60 = 0x2000000, // bit	25	×	1680	×	1024	60p
            VESAResolutionRefreshRate1680x1024P30 = 0x1000000, //bit	24	×	1680	×	1024	30p
            VESAResolutionRefreshRate1600x1200P60 = 0x800000, // bit	23	×	1600	×	1200	60p
            VESAResolutionRefreshRate1600x1200P30 = 0x400000, // bit	22	×	1600	×	1200	30p
            VESAResolutionRefreshRate1600x900P60 = 0x200000, // bit	21	×	1600	×	900	60p
            VESAResolutionRefreshRate1600x900P30 = 0x100000, // bit	20	×	1600	×	900	30p
            VESAResolutionRefreshRate1440x900P60 = 0x80000, // bit	19	×	1440	×	900	60p
            VESAResolutionRefreshRate1440x900P30 = 0x40000, // bit	18	×	1440	×	900	30p
            VESAResolutionRefreshRate1400x1050P60 = 0x20000, // bit	17	×	1400	×	1050	60p
            VESAResolutionRefreshRate1400x1050P30 = 0x10000, // bit	16	×	1400	×	1050	30p
            VESAResolutionRefreshRate1280x1024P60 = 0x8000, // bit	15	×	1280	×	1024	60p
            VESAResolutionRefreshRate1280x1024P30 = 0x4000, // bit	14	×	1280	×	  1024	30p
            VESAResolutionRefreshRate1366x768P60 = 0x2000, // bit	13	×	1366	×	  768	 60p
            VESAResolutionRefreshRate1366x768P30 = 0x1000, // bit	12	×	1366	×	  768	 30p
            VESAResolutionRefreshRate1360x768P60 = 0x800, // bit	11	×	1360	×	  768	 60p
            VESAResolutionRefreshRate1360x768P30 = 0x400, // bit	10	×	1360	×	  768	 30p
            VESAResolutionRefreshRate1280x800P60 = 0x200,// bit	9	×	1280	×	  800	 60p
            VESAResolutionRefreshRate1280x800P30 = 0x100, // bit	8	×	1280	×	  800	 30p
            VESAResolutionRefreshRate1280x768P60 = 0x80, // bit	7	×	1280	×	  768	 60p
            VESAResolutionRefreshRate1280x768P30 = 0x40, // bit	6	×	1280	×	  768	 30p
            VESAResolutionRefreshRate1152x864P60 = 0x20, // bit	5	×	1152	×	  864	 60p
            VESAResolutionRefreshRate1152x864P30 = 0x10, // bit	4	×	1152	×	  864	 30p
            VESAResolutionRefreshRate1024x768P60 = 0x8,// bit	3	×	1024	×	  768	 60p
            VESAResolutionRefreshRate1024x768P30 = 0x4, // bit	2	×	1024	×	  768	 30p
            VESAResolutionRefreshRate800x600P60 = 0x2, // bit	1	×	800	×	  600	 60p
            VESAResolutionRefreshRate800x600P30 = 0x1, // bit	0	×	800	×	  600	 30p            
        }
        /// <summary>
        /// Masks for the third word, bits 0 through 11.
        /// </summary>
        enum HHBitMaps
        {
            HHResolutionRefreshRate848x480P60 = 0x0800, // bit	11	×	848	×	  480	 60p
            HHResolutionRefreshRate848x480P30 = 0x0400, // bit	10	×	848	×	  480	 30p
            HHResolutionRefreshRate960x540P60 = 0x0200, // bit	9	×	960	×	  540	 60p
            HHResolutionRefreshRate960x540P30 = 0x0100, // bit	8	×	960	×	  540	 30p
            HHResolutionRefreshRate640x360P60 = 0x0080, // bit	7	×	640	×	  360	 60p
            HHResolutionRefreshRate640x360P30 = 0x0040, // bit	6	×	640	×	  360	 30p
            HHResolutionRefreshRate864x480P60 = 0x0020, // bit	5	×	864	×	  480	 60p
            HHResolutionRefreshRate864x480P30 = 0x0010, // bit	4	×	864	×	  480	 30p
            HHResolutionRefreshRate854x480P60 = 0x0008,// bit	3	×	854	×	  480	 60p
            HHResolutionRefreshRate854x480P30 = 0x0004, // bit	2	×	854	×	  480	 30p
            HHResolutionRefreshRate800x480P60 = 0x0002, //bit	1	×	800	×	  480	 60p
            HHResolutionRefreshRate800x480P30 = 0x0001  //bit	0	×	800	×	  480	 30p
        }

        /// <summary>
        /// Masks within the profile byte.
        /// </summary>
        enum ProfileBitMaps
        {
            ProfileCBP = 0x0001,
            ProfileCHP = 0x0002
        }
        /// <summary>
        /// Masks within the level byte; level3_2 starts with a lower-case l and must be referenced
        /// with that spelling.
        /// </summary>
        enum LevelBitMaps
        {
            Level3_1 = 0x0001, //Level 3.1
            level3_2 = 0x0002,// Level 3.2
            Level4 = 0x0004,// Level 4
            Level4_1 = 0x0008,// Level 4.1
            Level4_2 = 0x0010 // Level 4.2
        }

        /// <summary>
        /// Split of the 16-bit slice-encoding word. RatioMaxMin values are shifted by 10 on the way
        /// in and out; MaxSlicesPerPicture values are used unshifted.
        /// </summary>
        enum SliceEncodingBitMaps
        {

            RatioMaxMin = 0x1C00, // bit 12-10 RatioMaxMinSliceSize;
            /// <summary>
            /// Bits 9-0, giving 0 to 1023.
            /// </summary>
            MaxSlicesPerPicture = 0x3FF,
        }

        /// <summary>
        /// Split of the final byte of the block.
        /// </summary>
        enum VideoFrameControlBitMaps
        {
            VideoFrameSupporte=0X1,
            AllowedTimeInterval=0XE, // bit 3-1, AllowedTimeInterval
            /// <summary>
            /// Bit 4.
            /// </summary>
            SupportFrameRateChange=0X10,
        }
    }
}
