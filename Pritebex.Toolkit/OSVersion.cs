using System;
using System.Diagnostics;
using System.IO;

namespace Pritebex.Toolkit
{
	/// <summary>Provides functions to get OS version.</summary>
	public static class OSVersion
	{
		/// <summary>Gets whether the current OS version is lower than 6.2 (win 8).</summary>
		public static bool GetIsLessThan62()
		{
			Version version = Value.Version;
			Tracing.Info("OSVersion.GetIsLessThan62: Version = {0}", version);
			// This is the negation of GetIsGreaterOrEqual62.
			return version.Major < 6 || (version.Major == 6 && version.Minor < 2);
		}

		/// <summary>Gets whether the current OS version is greater than or equal to 6.2 (win 8).</summary>
		public static bool GetIsGreaterOrEqual62()
		{
			Version version = Value.Version;
			Tracing.Info("OSVersion.GetIsGreaterOrEqual62: Version = {0}", version);
			return version.Major > 6 || (version.Major == 6 && version.Minor >= 2);
		}

		/// <summary>Gets current OS version.</summary>
		public static OperatingSystem Value
		{
			get { return _value; }
		}
		
		/// <summary>Queries OS version using the FileVersionInfo of kernel32.dll.</summary>
		private static OperatingSystem QueryOSVersion()
		{
			// In theory, we can get operating system version from
			// Environment.OSVersion.Version.
			// However, this property is greatly affected by application's manifest, and totally unreliable.
			// So we queries it in a more reliable way:
			// Get the version number of kernel32.dll from "%SystemRoot%\System32\kernel32.dll".
			String systemFolder = Environment.GetFolderPath(Environment.SpecialFolder.System);
			String kernel32Path = Path.Combine(systemFolder, "kernel32.dll");

			// Product version parts of kernel32.dll, for example 6.1.x.y on Windows 7. Platform
			// still comes from Environment.
			FileVersionInfo fileInfo = FileVersionInfo.GetVersionInfo(kernel32Path);
			OperatingSystem result = new OperatingSystem(
				Environment.OSVersion.Platform,
				new Version(fileInfo.ProductMajorPart,
					fileInfo.ProductMinorPart,
					fileInfo.ProductBuildPart,
					fileInfo.ProductPrivatePart));
			return result;
		}

		/// <summary>
		/// Queried once when the type initializes. A failure to read the file there surfaces as a
		/// TypeInitializationException on first use.
		/// </summary>
		private static OperatingSystem _value = QueryOSVersion();
	}
}
