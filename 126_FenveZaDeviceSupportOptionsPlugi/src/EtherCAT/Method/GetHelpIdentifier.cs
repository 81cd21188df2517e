/*
 * Builds a help name from the device classifier, choosing a base name and appending " V2" once the
 * version value is at least 20000000.
 */
using System;
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Options.Plugins.EtherCAT.Method

{
    [DeviceMethodMetadataAttributes("GetHelpIdentifier", 400, 65971, 65967)]
    public class GetHelpIdentifier : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            string firmwareVersion = string.Empty;
            // The first matching classifier wins; with neither, the base stays empty and only the
            // suffix, if any, is returned.
            if(device.Classifier.Is(65971))
            {
                firmwareVersion = "EtherCAT";
            }
            else if(device.Classifier.Is(65967))
            {
                firmwareVersion = "SI-EtherCat";
            }

            // Example: version value 19999999 gives "EtherCAT", 20000000 gives "EtherCAT V2".
            if (device.Version.Value < 20000000)
            {
                return(firmwareVersion ) ;
            }

            return(firmwareVersion + " V2");
        }
    }
}
