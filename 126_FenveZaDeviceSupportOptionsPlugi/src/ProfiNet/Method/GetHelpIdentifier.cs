using FenveZa.Devices;
using FenveZa.Parameters;
using System.Reflection;

namespace FenveZa.DeviceSupport.Options.Plugins.ProfiNet.Method
{
    /// <summary>
    /// This <see cref="IDeviceMethodExtension"/> provides the Help Identifier for a Profinet Module.
    /// </summary>
    [DeviceMethodMetadataAttributes("GetHelpIdentifier", 400, 65970)]
    public class GetHelpIdentifier : IDeviceMethodExtension
    {
        /// <summary>
        /// Provides an implementation of GetHelpIdentifier for the Profinet module, chosen by the device version.
        /// </summary>
        /// <param name="device">The <see cref="IDevice"/> on which this extension operates</param>
        /// <param name="arg1">Unused input argument</param>
        /// <param name="arg2">Unused input argument</param>
        /// <returns>
        /// The help identifier as a string
        /// </returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            // Uses the same threshold and strings as GetDiagnosticsIdentifier, so keep the two in
            // step. Above 20000000 gives "SI-Profinet V3"; 20000000 and below gives "SI-Profinet
            // V2".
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
