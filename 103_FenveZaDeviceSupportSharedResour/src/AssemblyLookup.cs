/*
 * Returns the assembly that defines this class by reading it from its own type.
 */
using System.Reflection;

namespace FenveZa.DeviceSupport.SharedResources
{
    public static class AssemblyLookup
    {
        public static Assembly Assembly => typeof(AssemblyLookup).Assembly;
    }
}
