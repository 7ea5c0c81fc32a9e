/*
 * Reports whether the operating system, not the process, is 64-bit.
 */
using System;

namespace AlraLioCore.Helpers
{
    internal static class SystemInfoHelper
    {
        public static bool Is64Bit
        {
            get { return Environment.Is64BitOperatingSystem; }
        }
    }
}
