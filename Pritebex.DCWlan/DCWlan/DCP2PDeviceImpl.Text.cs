using System;
using System.Text;

namespace Pritebex.DCWlan
{
	internal partial class DCP2PDeviceImpl
	{
		/// <summary>
		/// The library hands names over as UTF-8 octets, ended by a NUL or by the array.
		/// </summary>
		static string UTF8OctetsToString(byte[] octets)
		{
			int len = Array.IndexOf(octets, (byte)0);
			if(len < 0)
				len = octets.Length;
			return Encoding.UTF8.GetString(octets, 0, len);
		}
	}
}
