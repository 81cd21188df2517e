using System.Linq;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;

namespace DriveViews.Tests
{
    // Test double: an offline drive holding only the named parameters given (the parameter tests' drive, found by name).
    internal class ScopeTestDevice : global::Parameters.Tests.TestDevice, IDevice
    {
        public ScopeTestDevice(params (int menu, int param, string name, decimal value)[] parameters)
        {
            foreach (var (menu, param, name, value) in parameters)
            {
                AddParameter(new Parameter(menu, param, new PValue(value)) { Name = name });
            }
        }

        // Views find their drive parameters by name.
        public new IParameter Parameter(string parameterName) => Parameters.FirstOrDefault(p => p.Name == parameterName);
    }
}
