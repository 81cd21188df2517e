/*
 * Builds a diagnostics name from the device classifier, choosing a base name and appending " V2"
 * once the version value reaches 20000000.
 */
using System;
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Options.Plugins.EtherCAT.Method

{
    [DeviceMethodMetadataAttributes("GetDiagnosticsIdentifier", 400, 65971, 65967)]
    public class GetDiagnosticsIdentifier : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            string firmwareVersion = string.Empty;
            // The first matching classifier wins; a classifier matching neither keeps the empty
            // base name.
            if(device.Classifier.Is(65971))
            {
                firmwareVersion = "EtherCat";
            }
            else if(device.Classifier.Is(65967))
            {
                firmwareVersion = "SI-EtherCat";
            }

            // Example: a version value of 20000001 on the second classifier gives "SI-EtherCat
            // V2".
            if (device.Version.Value < 20000000)
            {
                return(firmwareVersion ) ;
            }

            return(firmwareVersion + " V2");
        }
    }
}
