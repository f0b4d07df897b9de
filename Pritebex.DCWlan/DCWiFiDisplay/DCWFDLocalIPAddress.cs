using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace Pritebex.DCWiFiDisplay
{
    /// <summary>
    /// Parses and writes the local IP address sub-element. Its body is 5 bytes: one version byte
    /// followed by four IPv4 address bytes in network order.
    /// </summary>
    public class DCWFDLocalIPAddress : DCWFDInfoSubElement
    {

        public int Version;
        /// <summary>
        /// Reset sets this to IPAddress.None. After parsing, it holds whatever the four bytes give.
        /// </summary>
        public IPAddress ipAddress; // will always get set to IPV4 but can be empty if parsed invalid

        // =============== methods
      [return: MarshalAs(UnmanagedType.U1)]
      protected override bool InitObjectFromByteArray(byte[] displayIEs, int start, int len)
      {
      byte[] localIP = null;

      if (!base.InitObjectFromByteArray(displayIEs, start, len))
        return (false);

      // A body shorter than the 5 bytes read below is not read past; the element is reset instead.
      if (len < 5)
      {
        Reset();
        return (false);
      }

	  	// The version byte comes first and is stored without being checked.
	  	Version = displayIEs[start++];
      
      localIP = new byte[4];
	  // now get the IP address
      localIP[0] =displayIEs[start++];
      localIP[1] = displayIEs[start++];
      localIP[2] = displayIEs[start++];
      localIP[3] = displayIEs[start++];

      // Any exception is caught and only written to the debug output, and the method still returns
      // true. In that case ipAddress keeps its previous value.
      try
      {
	    // IPAddress will throw exception if invalid
      ipAddress = new IPAddress(localIP);
      }
      catch (Exception e)
      {
        Debug.WriteLine("Error when parsing LocalIPAddress:" + e.Message);
      }
      return (true);

      }

      protected override void Reset()
      {
      // A new element defaults to version 1 and IPAddress.None.
      Version = 1;
      ipAddress = IPAddress.None;
      }

      // ================= Constructors
      internal DCWFDLocalIPAddress(byte[] source, int start, int len)
        : base(5)
      {
        InitObjectFromByteArray(source, start, len);
      }

      internal DCWFDLocalIPAddress()
        : base(5)
      {
        Reset();
      }


      // ================= Overrides
      internal override byte SubElementId()
      {
        byte tag;

        tag = 8;    // IP address
        
        return tag;
      }

      internal override byte[] ToByteArray()
      {
	int start = 0;
      byte[] buffer = null;
      byte[] val8 = null;

      buffer = base.ToByteArray();

      start = 0;
      buffer[start] = (Byte)Version;
      start++;
      // GetAddressBytes returns 4 bytes for IPv4 and 16 bytes for IPv6. Only the 4-byte case fits
      // the fixed block.
      val8 = ipAddress.GetAddressBytes();

      if (val8.Length == 4)
      {
      buffer[start++] = val8[0];
      buffer[start++] = val8[1];
      buffer[start++] = val8[2];
      buffer[start++] = val8[3];
      }
      else // ipv6?
      {
        // For any address that is not 4 bytes long, four zero bytes are written so that the
        // element keeps its fixed 5-byte length.
        buffer[start++] = (Byte)0;
        buffer[start++] = (Byte)0;
        buffer[start++] = (Byte)0;
        buffer[start++] = (Byte)0;
      }
      return (buffer);
      }
    }
}
