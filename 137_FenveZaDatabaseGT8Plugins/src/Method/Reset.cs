/*
 * Resets a device over its comms link. When an operations object is available, it does a software
 * reset and that result is returned unchanged. Otherwise a comms value provider gets 100 written
 * to "UserTrip" in menu 10.
 */
using FenveZa.Connection;
using FenveZa.Database.GT8Plugins.Property;
using FenveZa.DatabaseClient;
using FenveZa.Devices;
using FenveZa.Parameters.Values;

namespace FenveZa.Database.GT8Plugins.Method
{
    [DeviceMethodMetadataAttributes("Reset")]
    public class Reset : IDeviceMethodExtension
    {
        public object Method(IDevice device, object arg1, object arg2)
        {
            var restartComms = false;                

            if (device.ValueProvider != null)
            {                           
                var operationsProvider = device.ValueProvider as ICommsOperationsProvider;
                var commsOps = operationsProvider != null ? operationsProvider.Operations : null;
                if (commsOps != null)
                {
                    return commsOps.Reset(ResetType.SoftwareReset);
                }
                else
                {
                    var valueProvider = device.ValueProvider as ICommsValueProvider;
                    if (valueProvider != null)
                    {
                        // The method returns true only when this write is Confirmed; any other
                        // status, or a device with neither kind of provider, returns false.
                        var result = device.Menu(10).Parameter("UserTrip").SetValue(new decimal(100));
                        if (result == ValueStatus.Confirmed)
                            restartComms = true;
                    }                    
                }
                     
            }

            return restartComms;
        }
    }
}
