using System.Reflection;

namespace FenveZa.DeviceSupport.Safety
{
    /// <summary>
    /// Provides access to the Software Assembly 
    /// </summary>
    public static class AssemblyLookup
    {
        /// <summary>
        /// References the current assembly.
        /// </summary>
        /// <value>The Assembly.</value>
        public static Assembly Assembly
        {
            // Resolves through this type, so it always gives the assembly holding these plug-ins.
            get { return typeof(AssemblyLookup).Assembly; }
        }
    }
}
