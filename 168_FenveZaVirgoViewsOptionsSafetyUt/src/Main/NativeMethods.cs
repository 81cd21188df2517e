namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Main
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Contains all native methods provided by the kernel.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Loads the specified module into the address space of the calling process. The
        /// specified module may cause other modules to be loaded.
        /// </summary>
        /// <param name="dllToLoad">The module to load.</param>
        /// <returns>If the function succeeds, the return value is a module handle.</returns>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr LoadLibrary(string dllToLoad);

        /// <summary>
        /// Unmaps a loaded DLL file.
        /// </summary>
        /// <param name="hModule">The handle to the loaded DLL file.</param>
        /// <returns>If the function succeeds, the return value is nonzero.</returns>
        [DllImport("kernel32.dll")]
        public static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// Retrieves the address of an exported function (procedure) or variable
        /// from the specified dynamic-link library (DLL).
        /// </summary>
        /// <param name="hModule">A handle to the DLL module that contains the function or variable.</param>
        /// <param name="procedureName">The function or variable name, or the function's ordinal value.</param>
        /// <returns>
        /// If the function succeeds, the return value is the address of the
        /// exported function or variable.
        /// </returns>
        [DllImport("kernel32.dll")]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);
    }
}
