/*
 * Declares the Win32 RECT layout and a P/Invoke binding for gdi32 BitBlt, which copies a block of
 * pixels from one device context to another.
 */
using System;
using System.Runtime.InteropServices;

namespace AlraLio.NativeMethods
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    internal static class Gdi32
    {
        [DllImport("gdi32.dll", EntryPoint = "BitBlt")]
        public static extern bool BitBlt(IntPtr hDestDC, int x, int y, int nWidth, int nHeight, IntPtr hSrcDC, int xSrc, int ySrc, int dwRop);
    }
}
