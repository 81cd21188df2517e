/*
 * Reports whether a mode number counts as active, for both classifier and device callers. Only the
 * int values 4, 5, 6, 7, 10 and 15 return true.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.OlympianRefresh.Plugins.Base.Method
{
    [ClassifierMethodMetadataAttributes("IsDriveActive", 3)]
    [DeviceMethodMetadataAttributes("IsDriveActive", 3)]
    public class IsDriveActive : IClassifierMethodExtension, IDeviceMethodExtension
    {
        private object Method(object arg1)
        {
            bool result = false;
            
            // A non-int arg1, including null or a boxed long, gives false rather than throwing.
            if(arg1 is int deviceMode)
            {
                result = deviceMode == 4 || deviceMode == 5 || deviceMode == 6 || deviceMode == 7 || deviceMode == 10 || deviceMode == 15;
            }

            return result;
        }

        public object Method(IClassifier classifier, object arg1, object arg2)
        {
            return Method(arg1);
        }

        public object Method(IDevice device, object arg1, object arg2)
        {
            return Method(arg1);
        }
    }
}
