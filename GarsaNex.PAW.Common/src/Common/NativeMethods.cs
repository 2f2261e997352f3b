using System;
using System.Runtime.InteropServices;

namespace GarsaNex.PAW.Common
{
    public static class NativeMethods
    {
        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error report why a false return failed.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.Winapi)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsWow64Process(IntPtr hProcess, out bool wow64Process);
    }
}
