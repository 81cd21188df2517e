/*
 * Maps a product classifier to a help identifier string, with the device overload delegating
 * through the device's classifier.
 */
using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Helium.Plugins.Base.Method
{
    [ClassifierMethodMetadataAttributes("GetHelpIdentifier", 2)]
    [DeviceMethodMetadataAttributes("GetHelpIdentifier", 2)]
    public class GetHelpIdentifier : IClassifierMethodExtension, IDeviceMethodExtension
    {
        public object Method(IClassifier classifier, object arg1, object arg2)
        {
            // Product 515 yields the LFsw string, and 513 and every other product yield the base
            // string.
            if (Products.IsOneOf(classifier, 513))
                return "Commander S100";
            else if (Products.IsOneOf(classifier, 515))
                return "Commander S100 LFsw";
            else
                return "Commander S100";
        }
        public object Method(IDevice device, object arg1, object arg2)
        {
            // This reads device.Classifier, so a null device is not handled here.
            return Method(device.Classifier, arg1, arg2);
        }
    }
}
