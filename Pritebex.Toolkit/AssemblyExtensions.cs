/*
 * Builds a WPF pack URI for a resource compiled into an assembly, and reads the assembly's build
 * time by passing its file path to Build. Build parses the file header through the nested struct.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;

namespace Pritebex.Toolkit
{
	public static class AssemblyExtensions
	{
		public static Uri GetFullPackUri(this Assembly assembly, string path)
		{
			if (assembly == null)
			{
				throw new ArgumentNullException("assembly");
			}

			String uri = String.Join(
				String.Empty,
                "pack://application:,,,/",
                assembly.GetName().Name,
				";component/",
				path);
			return new Uri(uri, UriKind.Absolute);
		}

		public static DateTime GetBuildTime(this Assembly assembly)
		{
			if (assembly == null)
			{
				throw new ArgumentNullException("assembly");
			}

			string path = assembly.Location;
			return Build.GetBuildTimeFromFile(path);
		}

		[SuppressUnmanagedCodeSecurity]
		internal static class SafeNativeMethods
		{
			/// <summary>
			/// The field order and widths follow the COFF file header of a PE image, 20 bytes in
			/// all, so Build can marshal raw file bytes straight into it.
			/// </summary>
			[StructLayout(LayoutKind.Sequential, Pack = 8)]
			public struct _IMAGE_FILE_HEADER
			{
				public UInt16  Machine;
				public UInt16  NumberOfSections;
				public UInt32  TimeDateStamp;
				public UInt32  PointerToSymbolTable;
				public UInt32  NumberOfSymbols;
				public UInt16  SizeOfOptionalHeader;
				public UInt16  Characteristics;
			}
		}
	}
}
