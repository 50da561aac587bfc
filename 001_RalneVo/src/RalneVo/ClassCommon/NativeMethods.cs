using System;
using System.Runtime.InteropServices;

namespace RalneVo.ClassCommon
{
    /// <summary> Win32 (kernel32); elsewhere the calls throw, and every caller catches that. </summary>
    internal static class NativeMethods
    {
        [DllImport("kernel32.dll")]
        internal static extern IntPtr GetCurrentThread();

        [DllImport("kernel32.dll")]
        internal static extern IntPtr SetThreadAffinityMask(IntPtr hThread, IntPtr dwThreadAffinityMask);
    }
}
