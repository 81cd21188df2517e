/*
 * Builds a help name from the device classifier, choosing one of three base names and appending "
 * V2" when the version value is 20000000 or more.
 */
using System;
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Options.Plugins.Ethernet.Method

{
    [DeviceMethodMetadataAttributes("GetHelpIdentifier", 400, 65966, 65973, 65969)]
    public class GetHelpIdentifier : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            string firmwareVersion = string.Empty;
            // Tested in order with the first match winning; no match leaves the base name empty.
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

            // Example: a version value of 20000000 on the second classifier gives "EthernetRR V2";
            // anything lower gives "EthernetRR".
            if (device.Version.Value < 20000000)
            {
                return(firmwareVersion ) ;
            }

            return(firmwareVersion + " V2");
        }
    }
}
