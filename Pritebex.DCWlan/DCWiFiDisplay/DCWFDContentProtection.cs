/*
 * Converts a content protection sub-element (ID 5) between a one-byte body and two HDCP flags. Bit
 * 0 is HDCP 2.0 and bit 1 is HDCP 2.1, both on parse and on write.
 */
using System;
using System.Runtime.InteropServices;

namespace Pritebex.DCWiFiDisplay
{
    public class DCWFDContentProtection : DCWFDInfoSubElement
	{
	/// <summary>
	/// Each flag is one bit of the single body byte.
	/// </summary>
	public bool contentProtectionHDCP20Supported;
	public bool contentProtectionHDCP21Supported;

      	// ================= sub element specific constants
      enum ContentProtectionBitMaps
      {
        /// <summary>
        /// Bits 2 to 7 are ignored on parse and written as zero.
        /// </summary>
        ContentProtectionHDCP21Supported = 0x2,
        ContentProtectionHDCP20Supported = 0x1
      };


   	// ================= methods
      [return: MarshalAs(UnmanagedType.U1)]
      protected override bool InitObjectFromByteArray(byte[] displayIEs, int start, int len)
      {
      // Reads one byte at start after the base check succeeds.
      byte val8;

	  if (!base.InitObjectFromByteArray(displayIEs, start, len))
	    return (false);

      // get normal content protection
	  val8 = 0;
	  val8 = displayIEs[start++];

	  contentProtectionHDCP20Supported = (0 != (val8 & ((byte)(ContentProtectionBitMaps.ContentProtectionHDCP20Supported))) ? true : false);
	  contentProtectionHDCP21Supported = (0 != (val8 & ((byte)(ContentProtectionBitMaps.ContentProtectionHDCP21Supported))) ? true : false);

      return (true);
 	}

      protected override void Reset()
      {
	  contentProtectionHDCP20Supported = false;
	  contentProtectionHDCP21Supported = false;
      }

      // ================= Constructors
      internal DCWFDContentProtection(byte[] source, int start, int len)
        : base(1)
      {
        // Parses at once without calling Reset first; the parse result is not kept.
        InitObjectFromByteArray(source, start, len);
      }

      internal DCWFDContentProtection()
        : base(1)
      {
        // Both flags start cleared, which serializes to a zero byte.
        Reset();
      }


      // ================= Overrides
      internal override byte SubElementId()
      {
        byte tag;

        tag = 5;    // content protection
        
        return tag;
      }

      /// <summary>
      /// Writes the single flag byte at index 0 of the buffer from base.ToByteArray.
      /// </summary>
      internal override byte[] ToByteArray()
      {
      const Boolean AddElement = true;

      byte val8;

	  byte[] buffer = null;

	  int start = 0;
      buffer = base.ToByteArray();

      start = 0;
      val8 = 0;

      if (AddElement == contentProtectionHDCP20Supported) val8 |= (byte)(ContentProtectionBitMaps.ContentProtectionHDCP20Supported);
      if (AddElement == contentProtectionHDCP21Supported) val8 |= (byte)(ContentProtectionBitMaps.ContentProtectionHDCP21Supported);

      buffer[start++] = val8;

      return (buffer);
      }
	}
}
