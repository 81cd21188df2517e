using FenveZa.Devices;

// METHOD TO OBTAIN THE IMAGE IDENTIFIER FROM THE PLUGIN
//
namespace FenveZa.DeviceSupport.Helium.Plugins.Base.Method
{
    /// <summary>
    /// This class is used to pass the image identifier for the current device.
    /// </summary>
    [ClassifierMethodMetadataAttributes("GetImageIdentifier", 2)]
    [DeviceMethodMetadataAttributes("GetImageIdentifier", 2)]
    public class GetImageIdentifier : IClassifierMethodExtension, IDeviceMethodExtension
    {
        /// <summary>
        /// This method retrieves the image identifier for the device.
        /// </summary>
        /// <param name="classifier"> The device classifier. </param>
        /// <param name="arg1"> Not used in this method. </param>
        /// <param name="arg2">Not used in this method. </param>
        /// <returns> The device name. </returns>
        public object Method(IClassifier classifier, object arg1, object arg2)
        {
            // The classifier's device name is returned as is, with no per-product mapping like the
            // diagnostics and help identifiers use.
            return classifier.DeviceName;
        }

        /// <summary>
        /// This method retrieves the image identifier for the device.
        /// </summary>
        /// <param name="device"> The device whose parameters we are verifying. </param>
        /// <param name="arg1">Not used in this method. </param>
        /// <param name="arg2">Not used in this method. </param>
        /// <returns> The device name. </returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            // A null device throws here before the classifier overload runs.
            return Method(device.Classifier, arg1, arg2);
        }
    }
}
