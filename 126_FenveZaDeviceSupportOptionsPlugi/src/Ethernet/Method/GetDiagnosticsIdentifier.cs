/*
 * Builds a diagnostics name from the device classifier, choosing one of three base names and
 * appending " V2" when the version value is 20000000 or more.
 */
using System;
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Options.Plugins.Ethernet.Method

{
    [DeviceMethodMetadataAttributes("GetDiagnosticsIdentifier", 400, 65966, 65973, 65969)]
    public class GetDiagnosticsIdentifier : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            string firmwareVersion = string.Empty;
            // Classifiers are tested in this order and the first match sets the name; an unmatched
            // classifier leaves it empty.
            if (device.Classifier.Is(65966))
            {
                firmwareVersion = "Ethernet";
            }
            else if (device.Classifier.Is(65973))
            {
                firmwareVersion = "EthernetRR";
            }
            else if (device.Classifier.Is(65969))
            {
                firmwareVersion = "SI-Ethernet";
            }

            // Example: a version value of 19999999 on the first classifier gives "Ethernet", and
            // 20000000 gives "Ethernet V2".
            if (device.Version.Value < 20000000)
            {
                return(firmwareVersion ) ;
            }

            return(firmwareVersion + " V2");
        }
    }
}
