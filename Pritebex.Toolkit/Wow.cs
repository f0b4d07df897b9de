using System;

namespace Pritebex.Toolkit
{
    /// <summary>
    /// Tells whether the process runs under WOW64, a 32-bit process on a 64-bit Windows.
    /// </summary>
    public static class Wow
    {
        public static bool Is64BitOperatingSystem
        {
            get { return Environment.Is64BitOperatingSystem; }
        }

        public static bool IsCurrentProcessWow64
        {
            get { return Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess; }
        }
    }
}
