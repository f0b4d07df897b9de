/*
 * Reads the link time of a PE image. It follows the offset stored at 0x3C to the COFF file header,
 * marshals that header into _IMAGE_FILE_HEADER and turns its TimeDateStamp into local time.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Pritebex.Toolkit
{
    public static class Build
	{
		public static DateTime GetBuildTimeFromFile(string path)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}

			// The struct is 20 bytes; the floor of 4 keeps the buffer large enough for the 4-byte
			// reads below.
			int sizeFileHeader = Math.Max(
				Marshal.SizeOf(typeof(AssemblyExtensions.SafeNativeMethods._IMAGE_FILE_HEADER)),
				4);
			byte[] headers = new byte[sizeFileHeader];
			using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
			{
				fs.Position = 0x3C;
				fs.Read(headers, 0, 4);
				fs.Position = BitConverter.ToUInt32(headers, 0);
				// Skips the 4-byte signature that comes before the file header.
				fs.Read(headers, 0, 4);
				fs.Read(headers, 0, sizeFileHeader);
			}

			IntPtr ptr = Marshal.AllocHGlobal(sizeFileHeader);
			try
			{
				Marshal.Copy(headers, 0, ptr, sizeFileHeader);

				AssemblyExtensions.SafeNativeMethods._IMAGE_FILE_HEADER fileHeader = 
					(AssemblyExtensions.SafeNativeMethods._IMAGE_FILE_HEADER)Marshal.PtrToStructure(
					ptr,
					typeof(AssemblyExtensions.SafeNativeMethods._IMAGE_FILE_HEADER));
				// TimeDateStamp counts seconds from the Unix epoch in UTC; a stamp of 86,400 gives
				// one day after it.
				DateTime builtTime = new DateTime(1970, 1, 1) + new TimeSpan(fileHeader.TimeDateStamp * TimeSpan.TicksPerSecond);
				return TimeZone.CurrentTimeZone.ToLocalTime(builtTime);
			}
			finally
			{
				Marshal.FreeHGlobal(ptr);
			}
		}
	}
}
