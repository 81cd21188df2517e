/*
 * Kernel32 imports for loading a native library at runtime, looking up an exported function by
 * name and releasing the module; only LoadLibrary records the last Win32 error.
 */
using System;
using System.Runtime.InteropServices;

namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Main
{
    static class NativeMethods
    {
        #region Unmanaged Imports

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr LoadLibrary(string dllToLoad);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hModule);

        #endregion
    }
}
