/*
 * Returns the assembly that holds this plugin code, found via typeof on the class itself.
 */
using System.Reflection;

namespace FenveZa.DeviceSupport.Olympian
{
    public static class AssemblyLookup
    {
        public static Assembly Assembly 
        {
            get { return typeof(AssemblyLookup).Assembly; }
        }
    }
}
