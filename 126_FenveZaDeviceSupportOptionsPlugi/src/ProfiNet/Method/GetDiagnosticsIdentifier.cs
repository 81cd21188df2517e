using FenveZa.Devices;
using FenveZa.Parameters;
using System.Reflection;

namespace FenveZa.DeviceSupport.Options.Plugins.ProfiNet.Method
{
    /// <summary>
    /// This <see cref="IDeviceMethodExtension"/> provides the Diagnostic Identifier for a Profinet Module.
    /// </summary>
    [DeviceMethodMetadataAttributes("GetDiagnosticsIdentifier", 400, 65970)]
    public class GetDiagnosticsIdentifier : IDeviceMethodExtension
    {
        /// <summary>
        /// Provides an implementation of GetDiagnosticsIdentifier for the Profinet module, chosen by the device version.
        /// </summary>
        /// <param name="device">The <see cref="IDevice"/> on which this extension operates</param>
        /// <param name="arg1">Unused input argument</param>
        /// <param name="arg2">Unused input argument</param>
        /// <returns>
        /// The diagnostics identifier as a string
        /// </returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            // The test is strictly greater-than. A Version.Value of 20000001 gives "SI-Profinet
            // V3", while exactly 20000000 or less gives "SI-Profinet V2". This reads
            // device.Version, not the SwVersion parameter.
            if (device.Version.Value > 20000000)
            {
                return "SI-Profinet V3";
            }
            else
            {
                return "SI-Profinet V2";
            }
        }
    }
}
