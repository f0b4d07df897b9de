/*
 * Converts between the two-byte body of the extended capability sub-element and six boolean flags.
 * The byte-array constructor passes the bytes to InitObjectFromByteArray, which runs the base
 * check and then sets each flag from its mask in a big-endian word. The parameterless constructor
 * calls Reset, so every flag starts false. ToByteArray rebuilds the word from the flags and writes
 * it into the buffer that the base class returns. The value 2 passed to the base matches the two
 * bytes that are read and written.
 */
using System;
using System.Runtime.InteropServices;

namespace Pritebex.DCWiFiDisplay
{
    /// <summary>
    /// Parses and writes the extended capability sub-element, which is a 16-bit big-endian word of
    /// flags. Only bits 0 to 5 are defined, and any other bits that are read are dropped.
    /// </summary>
    public class DCWFDExtendedCapability :DCWFDInfoSubElement
    {
      /// <summary>
      /// Each flag pairs with the mask of the same name in ExtendedCapabilityBitMaps. Reading sets
      /// the flag from that bit, and writing sets that bit only when the flag is true.
      /// </summary>
      public bool extendedCapabilityUIBCSupported;
      public bool extendedCapabilityI2CReadWriteSupported;
      public bool extendedCapabilityPreferredDisplayModeSupported;
      public bool extendedCapabilityStandbyResumeControlSupported;
      public bool extendedCapabilityTDLSPersistentSupported;
      public bool extendedCapabilityTDLSPersistentBSSIDSupported;

      // ============== sub element specific constants
      enum ExtendedCapabilityBitMaps
      {
      ExtendedCapabilityUIBCSupported = 0x0001,
      ExtendedCapabilityI2CReadWriteSupported = 0x0002,
      ExtendedCapabilityPreferredDisplayModeSupported = 0x0004,
      ExtendedCapabilityStandbyResumeControlSupported = 0x0008,
      ExtendedCapabilityTDLSPersistentSupported = 0x0010,
      ExtendedCapabilityTDLSPersistentBSSIDSupported = 0x0020
      };


      // ============== methods
      [return: MarshalAs(UnmanagedType.U1)]
      protected override bool InitObjectFromByteArray(byte[] displayIEs, int start, int len)
      {
      UInt16 val16;
      // A false result returns before any byte is read and leaves every flag as it was. The reads
      // below advance only the local copy of start.
      if (!base.InitObjectFromByteArray(displayIEs, start, len))
        return (false);

      val16 = 0;
	  	// The shift is cast back to ushort because shifting a ushort in C# produces an int. For
	  	// example, the bytes 00 21 give 0x0021, which sets UIBC and TDLS persistent BSSID.
	  	val16 = displayIEs[start++];
	  	val16 = (ushort)(val16 << 8);
	  	val16 |= displayIEs[start++];

      // A flag is true when its mask bit is set. For example, the bytes 00 0C give 0x000C, which
      // sets the preferred display mode and standby resume control flags and clears the others.
      extendedCapabilityUIBCSupported	=								((0 != (UInt16)(val16 & (UInt16)(ExtendedCapabilityBitMaps.ExtendedCapabilityUIBCSupported))) ? true : false);
      extendedCapabilityI2CReadWriteSupported =						((0 != (UInt16)(val16 & (UInt16)(ExtendedCapabilityBitMaps.ExtendedCapabilityI2CReadWriteSupported))) ? true : false);
      extendedCapabilityPreferredDisplayModeSupported =				((0 != (UInt16)(val16 & (UInt16)(ExtendedCapabilityBitMaps.ExtendedCapabilityPreferredDisplayModeSupported))) ? true : false);
      extendedCapabilityStandbyResumeControlSupported =				((0 != (UInt16)(val16 & (UInt16)(ExtendedCapabilityBitMaps.ExtendedCapabilityStandbyResumeControlSupported))) ? true : false);
      extendedCapabilityTDLSPersistentSupported =						((0 != (UInt16)(val16 & (UInt16)(ExtendedCapabilityBitMaps.ExtendedCapabilityTDLSPersistentSupported))) ? true : false);	
      extendedCapabilityTDLSPersistentBSSIDSupported =					((0 != (UInt16)(val16 & (UInt16)(ExtendedCapabilityBitMaps.ExtendedCapabilityTDLSPersistentBSSIDSupported))) ? true : false);	
      return (true);
      }

      /// <summary>
      /// Clears all six flags, which matches what a word of 0x0000 reads back as.
      /// </summary>
      protected override void Reset()
      {
      extendedCapabilityUIBCSupported = false;
      extendedCapabilityI2CReadWriteSupported = false;
      extendedCapabilityPreferredDisplayModeSupported = false;
      extendedCapabilityStandbyResumeControlSupported = false;
      extendedCapabilityTDLSPersistentSupported = false;
      extendedCapabilityTDLSPersistentBSSIDSupported = false;
      }


      // ================= Constructors
      internal DCWFDExtendedCapability(byte[] source, int start, int len)
        : base(2)
      {
        // The result is ignored, so if the base check fails, the flags keep the C# default of
        // false and Reset is not called.
        InitObjectFromByteArray(source, start, len);
      }

      internal DCWFDExtendedCapability()
        : base(2)
      {
        Reset();
      }


      // ================= Overrides
      internal override byte SubElementId()
      {
        byte tag;

        // 7 is the value of DCWFDSubElementID.DCWFDExtendedCapability.
        tag = 7;    // extended capability
        
        return tag;
      }

      internal override byte[] ToByteArray()
      {
      const Boolean AddElement = true;

	UInt16 val16;
        byte[] buffer = null;

	int start = 0;
        buffer = base.ToByteArray();

	start = 0;
	// The word starts at zero, so only flags that are true add bits. For example, UIBC and I2C
	// read/write give 0x0003.
	val16 = 0;

	if (AddElement == extendedCapabilityUIBCSupported) 	val16 |= (ushort)(ExtendedCapabilityBitMaps.ExtendedCapabilityUIBCSupported);
	if (AddElement == extendedCapabilityI2CReadWriteSupported)	val16 |= (ushort)(ExtendedCapabilityBitMaps.ExtendedCapabilityI2CReadWriteSupported);
	if (AddElement == extendedCapabilityPreferredDisplayModeSupported) val16 |= (ushort)(ExtendedCapabilityBitMaps.ExtendedCapabilityPreferredDisplayModeSupported);
	if (AddElement == extendedCapabilityStandbyResumeControlSupported) val16 |= (ushort)(ExtendedCapabilityBitMaps.ExtendedCapabilityStandbyResumeControlSupported);
	if (AddElement == extendedCapabilityTDLSPersistentSupported) val16 |= (ushort)(ExtendedCapabilityBitMaps.ExtendedCapabilityTDLSPersistentSupported);
	if (AddElement == extendedCapabilityTDLSPersistentBSSIDSupported) val16 |= (ushort)(ExtendedCapabilityBitMaps.ExtendedCapabilityTDLSPersistentBSSIDSupported);
	 // Index 0 is written first. The reader treats the first byte as the high byte, so
	 // round-tripping depends on GetByteOf index 0 returning that byte.
	 buffer[start++] = DCWFDInfoSubElement.GetByteOf(val16, 0);
	 buffer[start++] = DCWFDInfoSubElement.GetByteOf(val16, 1);		
        return (buffer);
      }
    }

}
