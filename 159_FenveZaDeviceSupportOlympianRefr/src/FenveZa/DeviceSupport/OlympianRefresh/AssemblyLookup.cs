using System.Reflection;

namespace FenveZa.DeviceSupport.OlympianRefresh
{
    /// <summary>
    /// Reference to the Dll assembly, primarily for resource loading
    /// </summary>
    public static class AssemblyLookup
    {
        /// <summary>
        /// Gets the assembly lookup e.g. for getting resources
        /// </summary>
        /// <value>
        /// The assembly.
        /// </value>
        public static Assembly Assembly
        {
            // Always the assembly that defines this class, so resources resolve here even when the
            // caller lives in another assembly.
            get { return typeof(AssemblyLookup).Assembly; }
        }
    }
}
