/*
 * Returns the assembly that holds this code, found through its own type.
 */
using System.Reflection;

namespace FenveZa.DeviceSupport.GT8
{
    public static class AssemblyLookup
    {
        public static Assembly Assembly { get { return typeof(AssemblyLookup).Assembly; } }
    }
}
