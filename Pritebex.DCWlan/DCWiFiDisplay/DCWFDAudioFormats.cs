/*
 * Converts an audio format sub-element (ID 2) between a 15-byte body and public flags and
 * latencies. The body has three groups in a fixed order: LPCM, ACC and AC-3. Each group is a
 * 32-bit mode word followed by a one-byte decoder latency. InitObjectFromByteArray runs the base
 * check and then reads the groups in that order, mapping bits through the private enums.
 * ToByteArray writes them back in the same order into the buffer from the base ToByteArray. The
 * byte constructor parses at once; the parameterless one calls Reset.
 */
using System;
using System.Runtime.InteropServices;

namespace Pritebex.DCWiFiDisplay
{
    public class DCWFDAudioFormats:DCWFDInfoSubElement
    {
      /// <summary>
      /// The LPCM flags come from body bytes 0 to 3 and the LPCM latency from byte 4.
      /// </summary>
      public	bool LPCMModesSupport2ChannelLPCMAudio;
      public bool LPCMModesSupportOtherAudioFormat;
      public int LPCMDecoderLatency;

      /// <summary>
      /// The ACC flags come from body bytes 5 to 8 and the ACC latency from byte 9.
      /// </summary>
      public bool ACCModesSupport2Channel;
      public bool ACCModesSupport4Channel;
      public bool ACCModesSupport6Channel;
      public bool ACCModesSupport8Channel;
      public int ACCDecoderLatency;

      /// <summary>
      /// The AC-3 flags come from body bytes 10 to 13 and the AC-3 latency from byte 14.
      /// </summary>
      public bool AC3ModesSupport2Channel;
      public bool AC3ModesSupport4Channel;
      public bool AC3ModesSupport6Channel;
	public int AC3DecoderLatency;

      // ================= sub element specific constants
      enum LPCMModesBitMaps
      {
        /// <summary>
        /// Only bits 0 and 1 of the LPCM word are mapped; all other bits are ignored on parse and
        /// written as zero.
        /// </summary>
        LPCMModesSupport2ChannelLPCMAudio = 0x01,
		LPCMModesSupportOtherAudioFormat = 0x02
      };

      enum ACCModesBitMaps
      {
      /// <summary>
      /// Bits 0 to 3 of the ACC word, one per channel count.
      /// </summary>
      ACCModesSupport2Channel = 0x01,
      ACCModesSupport4Channel = 0x02,
      ACCModesSupport6Channel = 0x04,
      ACCModesSupport8Channel = 0x08
      };

      enum AC3ModesBitMaps
      {
	/// <summary>
	/// Bits 0 to 2 of the AC-3 word; there is no eight-channel bit here.
	/// </summary>
	AC3ModesSupport2Channel = 0x01,
      AC3ModesSupport4Channel = 0x02,
      AC3ModesSupport6Channel = 0x04,
      };


      // ================= methods
      [return: MarshalAs(UnmanagedType.U1)]
      protected override bool InitObjectFromByteArray(byte[] displayIEs, int start, int len)
      {
      // Reads exactly 15 bytes from start without checking len itself, so the array must hold them
      // or indexing throws IndexOutOfRangeException.
      UInt32 val32;
	  if (!base.InitObjectFromByteArray(displayIEs, start, len))
	    return (false);

      // get LPCM modes
	  val32 = 0;
	  // Big-endian: bytes 00 00 00 03 give 3, which sets both LPCM flags.
	  val32 = displayIEs[start++];  val32 <<= 8;
	  val32 |= displayIEs[start++];	 val32 <<= 8;
	  val32 |= displayIEs[start++];	 val32 <<= 8;
	  val32 |= displayIEs[start++];

      LPCMModesSupport2ChannelLPCMAudio=			((0 != (UInt32)(val32 & (UInt32)(LPCMModesBitMaps.LPCMModesSupport2ChannelLPCMAudio))) ? true : false);
      LPCMModesSupportOtherAudioFormat = ((0 != (UInt32)(val32 &(UInt32)(LPCMModesBitMaps.LPCMModesSupportOtherAudioFormat))) ? true : false);

      // Latency is the raw byte, 0 to 255.
      LPCMDecoderLatency = displayIEs[start++];

      // get ACC modes
      val32 = 0;
      val32 = displayIEs[start++];
      val32 <<= 8;
      val32 |= displayIEs[start++];
      val32 <<= 8;
      val32 |= displayIEs[start++];
      val32 <<= 8;
      val32 |= displayIEs[start++];

      ACCModesSupport2Channel = ((0 != (UInt32)(val32 & (UInt32)(ACCModesBitMaps.ACCModesSupport2Channel))) ? true : false);
      ACCModesSupport4Channel = ((0 != (UInt32)(val32 & (UInt32)(ACCModesBitMaps.ACCModesSupport4Channel))) ? true : false);
      ACCModesSupport6Channel = ((0 != (UInt32)(val32 & (UInt32)(ACCModesBitMaps.ACCModesSupport6Channel))) ? true : false);
      ACCModesSupport8Channel = ((0 != (UInt32)(val32 & (UInt32)(ACCModesBitMaps.ACCModesSupport8Channel))) ? true : false);
      ACCDecoderLatency = displayIEs[start++];

      // get AC-3 modes
	  val32 = 0;
	  val32 = displayIEs[start++];	val32 <<= 8;
	  val32 |= displayIEs[start++];	val32 <<= 8;
	  val32 |= displayIEs[start++];	val32 <<= 8;
	  val32 |= displayIEs[start++];

      AC3ModesSupport2Channel = ((0 != (UInt32)(val32 & (UInt32)(AC3ModesBitMaps.AC3ModesSupport2Channel))) ? true : false);
      AC3ModesSupport4Channel = ((0 != (UInt32)(val32 & (UInt32)(AC3ModesBitMaps.AC3ModesSupport4Channel))) ? true : false);
      AC3ModesSupport6Channel = ((0 != (UInt32)(val32 & (UInt32)(AC3ModesBitMaps.AC3ModesSupport6Channel))) ? true : false);
      AC3DecoderLatency = displayIEs[start++];

      return (true);
    }

      /// <summary>
      /// Defaults that serialize to 15 zero bytes: no modes supported and all latencies zero.
      /// </summary>
      protected override void Reset()
      {
      LPCMModesSupport2ChannelLPCMAudio = false;
      LPCMModesSupportOtherAudioFormat = false;
      LPCMDecoderLatency = 0;

      ACCModesSupport2Channel = false;
      ACCModesSupport4Channel = false;
      ACCModesSupport6Channel = false;
      ACCModesSupport8Channel= false;
      ACCDecoderLatency = 0;

      AC3ModesSupport2Channel = false;
      AC3ModesSupport4Channel = false;
      AC3ModesSupport6Channel= false;
      AC3DecoderLatency = 0;
      }

      // ================= Constructors
      internal DCWFDAudioFormats(byte[] source, int start, int len)
        : base(15)
      {
        // Parses the given body at once without calling Reset first, and the parse result is not
        // kept.
        InitObjectFromByteArray(source, start, len);
      }

      internal DCWFDAudioFormats()
        : base(15)
      {
        Reset();
      }

      // ================= Overrides

      internal override byte SubElementId()
      {
        byte tag;

        // ID 2 marks this as the audio sub-element, beside 3D video (4) and content protection
        // (5).
        tag = 2;    // audio details
        return tag;
      }

      /// <summary>
      /// Writes the three groups from index 0 of the base buffer, which must hold at least 15
      /// bytes.
      /// </summary>
      internal override byte[] ToByteArray()
      {
      const Boolean AddElement = true;
      UInt32 val32;

      byte[] buffer = null;

      int start = 0;
      buffer = base.ToByteArray();

      start = 0;

      // LPCM
      val32 = 0;
      if (AddElement == LPCMModesSupport2ChannelLPCMAudio) 	val32 |= (UInt32)(LPCMModesBitMaps.LPCMModesSupport2ChannelLPCMAudio);
      if (AddElement == LPCMModesSupportOtherAudioFormat) 	val32 |= (UInt32)(LPCMModesBitMaps.LPCMModesSupportOtherAudioFormat);
      // Byte order follows GetByteOf for indexes 0 to 3, while the parser takes the first byte as
      // most significant.
      buffer[start++] = 	DCWFDInfoSubElement.GetByteOf(val32, 0);
      buffer[start++] = 	DCWFDInfoSubElement.GetByteOf(val32, 1);
      buffer[start++] = 	DCWFDInfoSubElement.GetByteOf(val32, 2);
      buffer[start++] = 	DCWFDInfoSubElement.GetByteOf(val32, 3);
      // Each latency is cast to a byte, so only its low 8 bits are written.
      buffer[start++] = 	(Byte)(LPCMDecoderLatency);

      // ACC
      val32 = 0;
      if (AddElement == ACCModesSupport2Channel) 			val32 |= (UInt32)(ACCModesBitMaps.ACCModesSupport2Channel);
      if (AddElement == ACCModesSupport4Channel) 			val32 |= (UInt32)(ACCModesBitMaps.ACCModesSupport4Channel);
      if (AddElement == ACCModesSupport6Channel) 			val32 |= (UInt32)(ACCModesBitMaps.ACCModesSupport6Channel);
      if (AddElement == ACCModesSupport8Channel) 			val32 |= (UInt32)(ACCModesBitMaps.ACCModesSupport8Channel);

      buffer[start++] = 	DCWFDInfoSubElement.GetByteOf(val32, 0);
      buffer[start++] = 	DCWFDInfoSubElement.GetByteOf(val32, 1);
      buffer[start++] = 	DCWFDInfoSubElement.GetByteOf(val32, 2);
      buffer[start++] = 	DCWFDInfoSubElement.GetByteOf(val32, 3);

      buffer[start++] = 	(Byte)(ACCDecoderLatency);


      //  AC-3
      val32 = 0;
      if (AddElement == AC3ModesSupport2Channel) 			val32 |= (UInt32)(AC3ModesBitMaps.AC3ModesSupport2Channel);
      if (AddElement == AC3ModesSupport4Channel) 			val32 |= (UInt32)(AC3ModesBitMaps.AC3ModesSupport4Channel);
      if (AddElement == AC3ModesSupport6Channel) 			val32 |= (UInt32)(AC3ModesBitMaps.AC3ModesSupport6Channel);

      buffer[start++] = 	DCWFDInfoSubElement.GetByteOf(val32, 0);
      buffer[start++] = 	DCWFDInfoSubElement.GetByteOf(val32, 1);
      buffer[start++] = 	DCWFDInfoSubElement.GetByteOf(val32, 2);
      buffer[start++] = 	DCWFDInfoSubElement.GetByteOf(val32, 3);

      buffer[start++] = 	(Byte)(AC3DecoderLatency);

      return (buffer);
      }
    }
}
