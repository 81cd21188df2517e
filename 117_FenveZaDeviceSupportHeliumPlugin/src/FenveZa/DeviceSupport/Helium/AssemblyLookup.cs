using System.Reflection;

namespace FenveZa.DeviceSupport.Helium
{
    /// <summary>
    /// Class that allows us to export a reference to the assembly
    /// </summary>
    public static class AssemblyLookup
    {
        /// <summary>
        /// Grants access to the Assembly within the plugin class
        /// Always points to the current class instance
        /// </summary>
        public static Assembly Assembly
        {
            get
            {
                // Resolved from this static type, so it is always the plugin's own assembly, not
                // the calling or entry assembly.
                return typeof(AssemblyLookup).Assembly;
            }
        } 
    }
}
