/*
 * Converts a 3D video format sub-element (ID 4) between a 13-byte body and public flags and
 * numbers. InitObjectFromByteArray first lets the base class check the input, then reads the body
 * front to back: a 32-bit capability word, the native resolution byte, the profile and level
 * bytes, the latency byte, two 16-bit words and a frame rate control byte. It turns bits into
 * fields through the masks in the private enums. ToByteArray writes the same fields in the same
 * order and with the same masks into the buffer from the base ToByteArray. So a parsed element
 * serializes back to its body for any in-range values. The byte constructor parses at once; the
 * parameterless one calls Reset for all-cleared defaults.
 */
using System;
using System.Runtime.InteropServices;

namespace Pritebex.DCWiFiDisplay
{
    public class DCWFD3DVideoFormats :DCWFDInfoSubElement
	{
	/// <summary>
	/// Each flag mirrors the bit of the same name in D3VideoCapabilityBitMaps: the parser sets it
	/// when that bit of the first four body bytes is 1, and ToByteArray sets the bit back when the
	/// flag is true.
	/// </summary>
	public bool D3Cap1920x540p540p24TopBottom, D3Cap1280x360p360p60TopBottom, D3Cap1280x360p360p50TopBottom, D3Cap1920x1080p24x2FrameSeq;
      	public bool D3Cap1280x720p60x2FrameSeq, D3Cap1280x720p30x2FrameSeq, D3Cap1280x720p50x2FrameSeq, D3Cap1280x720p25x2FrameSeq;
		public bool D3Cap1920x1080p45p1080p24FrameParking, D3Cap1280x720p30p720p60FrameParking, D3Cap1280x720p30p720p30FrameParking;
      	public bool D3Cap1280x720p30p720p50FrameParking, D3Cap1280x720p30p720p25FrameParking, D3Cap960p960x1080i60SideBySide, D3Cap960p960x1080i50SideBySide;
		/// <summary>
		/// Taken from body byte 4: VESA when bit 0 is set, HH when only bit 1 is, CEA otherwise;
		/// ToByteArray writes these as 1, 2 and 0.
		/// </summary>
		public NativeResolutionRefreshRateIndexes nativeResolutionRefreshRateIndex;

      	/// <summary>
      	/// The profile flags come from body byte 5 and the H.264 level flags from body byte 6, one
      	/// bit each.
      	/// </summary>
      	public bool profileCBP, profileCHP, LevelsH264L3_1, LevelsH264L3_2, LevelsH264L4, LevelsH264L4_1, LevelsH264L4_2;

      /// <summary>
      /// Ranges the body can carry: latency one byte (0 to 255), minimum slice size 16 bits, slices
      /// per picture minus one 10 bits (0 to 1023), max/min ratio 3 bits (0 to 7); ToByteArray
      /// truncates or masks larger values to these widths.
      /// </summary>
      public int latencyField, minSliceSizeField, sliceEncodingParAllowedNumberSlicesPerPictureMinus1, sliceEncodingParRatioOfMaxMinSliceSize;
	/// <summary>
	/// Bits 0 to 4 of the last body byte: this flag is bit 0, the allowed interval is bits 1 to 3
	/// (0 to 7), and the change flag is bit 4.
	/// </summary>
	public bool videoFrameRateControlSupported;
      public int videoFrameRateControlAllowedTimeInterval;
      public bool videoFrameRateControlChangeSupported;

      // ============== sub element specific constants
      enum D3VideoCapabilityBitMaps
      {
        /// <summary>
        /// All fifteen masks sit in bits 0 to 14 of the capability word, so parsing ignores the
        /// upper 17 bits and ToByteArray always writes them as zero.
        /// </summary>
        D3Cap960p960x1080i50SideBySide = 0x4000,
        D3Cap960p960x1080i60SideBySide = 0x2000,
        D3Cap1280x720p30p720p25FrameParking = 0x1000,
        D3Cap1280x720p30p720p50FrameParking = 0x0800,
        D3Cap1280x720p30p720p30FrameParking = 0x0400,
        D3Cap1280x720p30p720p60FrameParking = 0x0200,
        D3Cap1920x1080p45p1080p24FrameParking = 0x0100,
        D3Cap1280x720p25x2FrameSeq = 0x0080,
        D3Cap1280x720p50x2FrameSeq = 0x0040,
        D3Cap1280x720p30x2FrameSeq = 0x0020,
        D3Cap1280x720p60x2FrameSeq = 0x0010,
        D3Cap1920x1080p24x2FrameSeq = 0x0008,
        D3Cap1280x360p360p50TopBottom = 0x0004,
        D3Cap1280x360p360p60TopBottom = 0x0002,
        D3Cap1920x540p540p24TopBottom = 0x0001
      };

      enum ProfileBitMaps
      {
        /// <summary>
        /// Only bits 0 and 1 of the profile byte are read; the other six are ignored on parse and
        /// zero on write.
        /// </summary>
        ProfileCHP = 0x02,
        ProfileCBP = 0x01
      };

      enum LevelBitMaps
      {
        /// <summary>
        /// Bits 0 to 4 of the level byte, one per level; bits 5 to 7 are ignored on parse and
        /// written as zero.
        /// </summary>
        Level4_2 = 0x10,
        Level4_1 = 0x08,
        Level4 = 0x04,
        level3_2 = 0x02,
        Level3_1 = 0x01
      };

      enum SliceEncodingBitMaps
      {
        /// <summary>
        /// 0x3FF keeps bits 0 to 9 and 0x1C00 bits 10 to 12 of the second 16-bit word; bits 13 to
        /// 15 are dropped.
        /// </summary>
        RatioMaxMin = 0x1C00,
        MaxSlicesPerPicture = 0x3FF
      };

      enum VideoFrameControlBitMaps
      {
        /// <summary>
        /// 0x0E spans three bits, so the interval is shifted right by one after masking: a byte of
        /// 0x1B yields interval 5.
        /// </summary>
        SupportFrameRateChange = 0x10,
        AllowedTimeInterval = 0x0E,
        VideoFrameSupporte = 0x01
      }


      // ============== methods
      [return: MarshalAs(UnmanagedType.U1)]
      protected override bool InitObjectFromByteArray(byte[] displayIEs, int start, int len)
      {
		// Consumes exactly 13 bytes from start, one index at a time; len reaches only the base
		// check, so the array itself must hold those bytes or indexing throws
		// IndexOutOfRangeException.
		UInt32 val32;
		byte val8;

		UInt16 temp16;

		// When the base check fails the method returns before touching any field, so earlier
		// values stay.
		if (!base.InitObjectFromByteArray(displayIEs, start, len))
		  return false;

		// first 32 bits of 3D video capabilities
		//
		val32 = 0;
			// Big-endian: the first byte ends up most significant, e.g. bytes 00 00 40 01 give
			// 0x00004001, which sets only the 1920x540 top-bottom and the 960x1080i50 side-by-side
			// flags.
			val32 = displayIEs[start++];
			val32 <<= 8;
			val32 |= displayIEs[start++];
			val32 <<= 8;
			val32 |= displayIEs[start++];
			val32 <<= 8;
			val32 |= displayIEs[start++];
	

		D3Cap1920x540p540p24TopBottom = (0 != ((UInt32)(D3VideoCapabilityBitMaps.D3Cap1920x540p540p24TopBottom)  & val32)) ? true : false;
		D3Cap1280x360p360p60TopBottom = (0 != ((UInt32)(D3VideoCapabilityBitMaps.D3Cap1280x360p360p60TopBottom)  & val32)) ? true : false;
		D3Cap1280x360p360p50TopBottom = (0 != ((UInt32)(D3VideoCapabilityBitMaps.D3Cap1280x360p360p50TopBottom)  & val32)) ? true : false;
		D3Cap1920x1080p24x2FrameSeq = (0 != ((UInt32)(D3VideoCapabilityBitMaps.D3Cap1920x1080p24x2FrameSeq)  & val32)) ? true : false;

		D3Cap1280x720p60x2FrameSeq = (0 != ((UInt32)(D3VideoCapabilityBitMaps.D3Cap1280x720p60x2FrameSeq)  & val32)) ? true : false;
		D3Cap1280x720p30x2FrameSeq = (0 != ((UInt32)(D3VideoCapabilityBitMaps.D3Cap1280x720p30x2FrameSeq)  & val32)) ? true : false;
		D3Cap1280x720p50x2FrameSeq = (0 != ((UInt32)(D3VideoCapabilityBitMaps.D3Cap1280x720p50x2FrameSeq)  & val32)) ? true : false;
		D3Cap1280x720p25x2FrameSeq = (0 != ((UInt32)(D3VideoCapabilityBitMaps.D3Cap1280x720p25x2FrameSeq)  & val32)) ? true : false;

		D3Cap1920x1080p45p1080p24FrameParking = (0 != ((UInt32)(D3VideoCapabilityBitMaps.D3Cap1920x1080p45p1080p24FrameParking)  & val32)) ? true : false;
		D3Cap1280x720p30p720p60FrameParking = (0 != ((UInt32)(D3VideoCapabilityBitMaps.D3Cap1280x720p30p720p60FrameParking)  & val32)) ? true : false;
		D3Cap1280x720p30p720p30FrameParking = (0 != ((UInt32)(D3VideoCapabilityBitMaps.D3Cap1280x720p30p720p30FrameParking)  & val32)) ? true : false;
		D3Cap1280x720p30p720p50FrameParking = (0 != ((UInt32)(D3VideoCapabilityBitMaps.D3Cap1280x720p30p720p50FrameParking)  & val32)) ? true : false;
		D3Cap1280x720p30p720p25FrameParking = (0 != ((UInt32)(D3VideoCapabilityBitMaps.D3Cap1280x720p30p720p25FrameParking)  & val32)) ? true : false;

		D3Cap960p960x1080i60SideBySide = (0 != ((UInt32)(D3VideoCapabilityBitMaps.D3Cap960p960x1080i60SideBySide)  & val32)) ? true : false;
		D3Cap960p960x1080i50SideBySide = (0 != ((UInt32)(D3VideoCapabilityBitMaps.D3Cap960p960x1080i50SideBySide)  & val32)) ? true : false;

		// native resolution refresh rate values
		//
		val8 = displayIEs[start++];
			// Bit 0 is tested first, so a byte of 3 selects VESA; 2 == (val8 & 0x02) just means
			// bit 1 is set, and a byte with neither low bit set falls through to CEA.
			if (1 == (val8 & 0x01))
				nativeResolutionRefreshRateIndex = NativeResolutionRefreshRateIndexes.IndexToVESA;
			else if (2 == (val8 & 0x02))
				nativeResolutionRefreshRateIndex = NativeResolutionRefreshRateIndexes.IndexToHH;
			else 
				nativeResolutionRefreshRateIndex = NativeResolutionRefreshRateIndexes.IndexToCEA;


		val8 = displayIEs[start++];
		profileCBP = (0 != (byte)(val8 & (byte)(ProfileBitMaps.ProfileCBP)) ? true : false);
		profileCHP = (0 != (byte)(val8 & (byte)(ProfileBitMaps.ProfileCHP)) ? true : false);


		val8 = displayIEs[start++];
		LevelsH264L3_1 = (0 != (byte)(val8 & (byte)(LevelBitMaps.Level3_1)) ? true : false);
		LevelsH264L3_2 = (0 != (byte)(val8 & (byte)(LevelBitMaps.level3_2)) ? true : false);
		LevelsH264L4 = (0 != (byte)(val8 & (byte)(LevelBitMaps.Level4)) ? true : false);
		LevelsH264L4_1 = (0 != (byte)(val8 & (byte)(LevelBitMaps.Level4_1)) ? true : false);
		LevelsH264L4_2 = (0 != (byte)(val8 & (byte)(LevelBitMaps.Level4_2)) ? true : false);


		// Stored as the raw byte, 0 to 255, with no scaling.
		val8 = displayIEs[start++];
		latencyField = val8;

		temp16 = 0;
			// Same big-endian order as the capability word: bytes 01 00 give a minimum slice size
			// of 256.
			temp16 = displayIEs[start++];
			temp16 <<= 8;
			temp16 |= displayIEs[start++];

		minSliceSizeField = temp16;

		temp16 = 0;
			temp16 = displayIEs[start++];
			temp16 <<= 8;
			temp16 |= displayIEs[start++];

		// Example: 0x0C05 gives 0x0C05 & 0x3FF = 5 slices per picture minus one, and (0x0C05 &
		// 0x1C00) >> 10 = 3 for the ratio.
		sliceEncodingParAllowedNumberSlicesPerPictureMinus1 = temp16 & (ushort)(SliceEncodingBitMaps.MaxSlicesPerPicture);
		sliceEncodingParRatioOfMaxMinSliceSize = (temp16 & (ushort)(SliceEncodingBitMaps.RatioMaxMin)) >> 10;

		val8 = displayIEs[start++];

		// Example: 0x1B sets bit 0 (supported), bits 1 to 3 give 0x0A >> 1 = 5, and bit 4 sets the
		// change flag.
		videoFrameRateControlSupported = (0 != (val8 & (byte)(VideoFrameControlBitMaps.VideoFrameSupporte)) ? true : false);

		videoFrameRateControlAllowedTimeInterval = (val8 & (byte)(VideoFrameControlBitMaps.AllowedTimeInterval)) >> 1;
		videoFrameRateControlChangeSupported = (0 != (val8 & (byte)(VideoFrameControlBitMaps.SupportFrameRateChange)) ? true : false);


		// Reached only after all 13 body bytes have been read; start is a by-value copy, so the
		// caller's offset is not advanced.
		return (true);
		}

      /// <summary>
      /// Defaults that serialize to 13 zero bytes: every flag false, every number zero, and the
      /// native index CEA, which ToByteArray writes as 0.
      /// </summary>
      protected override void Reset()
      {
		D3Cap1920x540p540p24TopBottom = false;
		D3Cap1280x360p360p60TopBottom = false;
		D3Cap1280x360p360p50TopBottom = false;
		D3Cap1920x1080p24x2FrameSeq = false;

		D3Cap1280x720p60x2FrameSeq = false;
		D3Cap1280x720p30x2FrameSeq = false;
		D3Cap1280x720p50x2FrameSeq = false;
		D3Cap1280x720p25x2FrameSeq = false;

		D3Cap1920x1080p45p1080p24FrameParking = false;
		D3Cap1280x720p30p720p60FrameParking = false;
		D3Cap1280x720p30p720p30FrameParking = false;
		D3Cap1280x720p30p720p50FrameParking = false;
		D3Cap1280x720p30p720p25FrameParking = false;

		D3Cap960p960x1080i60SideBySide = false;
		D3Cap960p960x1080i50SideBySide = false;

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

      // ================= Constructors
      internal DCWFD3DVideoFormats(byte[] source, int start, int len)
        : base(13)
      {
        // Parses the given body at once; unlike the parameterless constructor it does not call
        // Reset first, and the parse result is not kept.
        InitObjectFromByteArray(source, start, len);
      }

      internal DCWFD3DVideoFormats()
        : base(13)
      {
        Reset();
      }

      // ================= Overrides
      internal override byte SubElementId()
      {
        byte tag;

        // Identifies this sub-element as the 3D video formats one, separate from audio (2) and
        // content protection (5).
        tag = 4;    // 3D Video Formats
        
        return tag;
      }

      /// <summary>
      /// Fills the buffer from base.ToByteArray starting at index 0, in the parser's order; the
      /// buffer must have at least 13 bytes, or a write throws.
      /// </summary>
      internal override byte[] ToByteArray()
      {
		byte val8;
		UInt32 val32;
		// AddElement is the constant true, so each == AddElement test is simply the flag's value.
		const Boolean AddElement = true;
	
		byte[] buffer = null;

		int start = 0;
        buffer = base.ToByteArray();


		// first 32 bits of 3D video capabilities
		//
		start = 0;
		// Starts from zero so only flags that are true set bits; bits 15 to 31 stay clear.
		val32 = 0;

		if (D3Cap1920x540p540p24TopBottom == AddElement)
			val32 |= (UInt32)(D3VideoCapabilityBitMaps.D3Cap1920x540p540p24TopBottom);
		if (D3Cap1280x360p360p60TopBottom == AddElement)
			val32 |= (UInt32)(D3VideoCapabilityBitMaps.D3Cap1280x360p360p60TopBottom);
		if (D3Cap1280x360p360p50TopBottom == AddElement)
			val32 |= (UInt32)(D3VideoCapabilityBitMaps.D3Cap1280x360p360p50TopBottom);
		if (D3Cap1920x1080p24x2FrameSeq == AddElement)
			val32 |= (UInt32)(D3VideoCapabilityBitMaps.D3Cap1920x1080p24x2FrameSeq);

		if (D3Cap1280x720p60x2FrameSeq == AddElement)
			val32 |= (UInt32)(D3VideoCapabilityBitMaps.D3Cap1280x720p60x2FrameSeq);
		if (D3Cap1280x720p30x2FrameSeq == AddElement)
			val32 |= (UInt32)(D3VideoCapabilityBitMaps.D3Cap1280x720p30x2FrameSeq);
		if (D3Cap1280x720p50x2FrameSeq == AddElement)
			val32 |= (UInt32)(D3VideoCapabilityBitMaps.D3Cap1280x720p50x2FrameSeq);
		if (D3Cap1280x720p25x2FrameSeq == AddElement)
			val32 |= (UInt32)(D3VideoCapabilityBitMaps.D3Cap1280x720p25x2FrameSeq);

		if (D3Cap1920x1080p45p1080p24FrameParking == AddElement)
			val32 |= (UInt32)(D3VideoCapabilityBitMaps.D3Cap1920x1080p45p1080p24FrameParking);
		if (D3Cap1280x720p30p720p60FrameParking == AddElement)
			val32 |= (UInt32)(D3VideoCapabilityBitMaps.D3Cap1280x720p30p720p60FrameParking);
		if (D3Cap1280x720p30p720p30FrameParking == AddElement)
			val32 |= (UInt32)(D3VideoCapabilityBitMaps.D3Cap1280x720p30p720p30FrameParking);
		if (D3Cap1280x720p30p720p50FrameParking == AddElement)
			val32 |= (UInt32)(D3VideoCapabilityBitMaps.D3Cap1280x720p30p720p50FrameParking);
		if (D3Cap1280x720p30p720p25FrameParking == AddElement)
			val32 |= (UInt32)(D3VideoCapabilityBitMaps.D3Cap1280x720p30p720p25FrameParking);

		if (D3Cap960p960x1080i60SideBySide == AddElement)
			val32 |= (UInt32)(D3VideoCapabilityBitMaps.D3Cap960p960x1080i60SideBySide);
		if (D3Cap960p960x1080i50SideBySide == AddElement)
			val32 |= (UInt32)(D3VideoCapabilityBitMaps.D3Cap960p960x1080i50SideBySide);

		// The four bytes go out in the order GetByteOf gives for indexes 0 to 3, while the parser
		// treats the first body byte as most significant.
		buffer[start++] = DCWFDInfoSubElement.GetByteOf(val32, 0);
		buffer[start++] = DCWFDInfoSubElement.GetByteOf(val32, 1);
		buffer[start++] = DCWFDInfoSubElement.GetByteOf(val32, 2);
		buffer[start++] = DCWFDInfoSubElement.GetByteOf(val32, 3);

		// native resolution refresh rate values
		//
		val8 = 0;
		// Inverse of the parser's mapping; any index other than VESA or HH, including CEA, is
		// written as 0.
		if (NativeResolutionRefreshRateIndexes.IndexToVESA == nativeResolutionRefreshRateIndex)
			val8 = 1;
		else if (NativeResolutionRefreshRateIndexes.IndexToHH == nativeResolutionRefreshRateIndex)
			val8 = 2;
		else 
			val8 = 0;
		buffer[start++] = val8;


		val8 = 0;
		if (AddElement == profileCBP)
			val8 |= (byte)(ProfileBitMaps.ProfileCBP);
		if (AddElement == profileCHP)
			val8 |= (byte)(ProfileBitMaps.ProfileCHP);

		 buffer[start++] = val8;

		 val8 = 0;
		 if (AddElement == LevelsH264L3_1)
			 val8 |= (byte)(LevelBitMaps.Level3_1);
		 if (AddElement == LevelsH264L3_2)
			 val8 |= (byte)(LevelBitMaps.level3_2);
		 if (AddElement == LevelsH264L4)
			 val8 |= (byte)(LevelBitMaps.Level4);
		 if (AddElement == LevelsH264L4_1)
			 val8 |= (byte)(LevelBitMaps.Level4_1);
		 if (AddElement == LevelsH264L4_2)
			 val8 |= (byte)(LevelBitMaps.Level4_2);

		 buffer[start++] = val8;

		 // The cast keeps only the low 8 bits, e.g. a latency of 300 is written as 44.
		 buffer[start++] = (Byte)(latencyField);

		 // The 16-bit cast drops higher bits of the minimum slice size before its two bytes are
		 // written.
		 buffer[start++] = DCWFDInfoSubElement.GetByteOf((UInt16)(minSliceSizeField), 0);
		 buffer[start++] = DCWFDInfoSubElement.GetByteOf((UInt16)(minSliceSizeField), 1);

		UInt16 temp16;
		 temp16 = 0;
		 // Out-of-range values are masked, not rejected: 1500 slices minus one becomes 1500 &
		 // 0x3FF = 476, and a ratio of 9 keeps its low three bits, 1, giving 0x0400.
		 temp16 |= (UInt16)(sliceEncodingParAllowedNumberSlicesPerPictureMinus1 & (UInt16)(SliceEncodingBitMaps.MaxSlicesPerPicture));
		 temp16 |= (UInt16)(((UInt16)sliceEncodingParRatioOfMaxMinSliceSize << 10) & (UInt16)(SliceEncodingBitMaps.RatioMaxMin));

		 buffer[start++] = DCWFDInfoSubElement.GetByteOf(temp16, 0);
		 buffer[start++] = DCWFDInfoSubElement.GetByteOf(temp16, 1);

		val8 = 0;
		if (AddElement == videoFrameRateControlSupported)
			val8 |= (byte)(VideoFrameControlBitMaps.VideoFrameSupporte);

		// The interval keeps its low three bits after the shift, e.g. 9 becomes 1 and sets only
		// bit 1.
		val8 |= (byte)((videoFrameRateControlAllowedTimeInterval << 1) & (byte)(VideoFrameControlBitMaps.AllowedTimeInterval));

		if (AddElement == videoFrameRateControlChangeSupported)
			val8 |= (byte)(VideoFrameControlBitMaps.SupportFrameRateChange);

		 buffer[start++] = val8;


        // Returns the buffer from the base class with the 13 body bytes filled in from index 0.
        return buffer;
      }
    }
}
