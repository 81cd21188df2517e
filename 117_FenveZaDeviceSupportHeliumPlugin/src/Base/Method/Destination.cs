using FenveZa.Devices;

namespace FenveZa.DeviceSupport.Helium.Plugins.Base.Method
{
    /// <summary>
    /// Registered for both classifiers and devices. Both paths return true without reading their
    /// arguments.
    /// </summary>
    [ClassifierMethodMetadataAttributes("Destination", 2)]
    [DeviceMethodMetadataAttributes("Destination", 2)]
    public class Destination : IClassifierMethodExtension, IDeviceMethodExtension
    {
        /// <summary>
        /// Common implementation shared by both overloads.
        /// </summary>
        /// <returns> Always TRUE.</returns>
        private object Method()
        {
            // Boxed true, so either overload gives callers the same result.
            return true;
        }

        /// <summary>
        /// Overloaded method implementing IClassifierMethodExtension.
        /// </summary>
        /// <param name="classifier">Not used in this method</param>
        /// <param name="arg1">Not used in this method</param>
        /// <param name="arg2">Not used in this method</param>
        /// <returns>True</returns>
        public object Method(IClassifier classifier, object arg1, object arg2)
        {
            return Method();
        }

        /// <summary>
        /// Overloaded method, this time implementing IDeviceMethodExtension
        /// </summary>
        /// <param name="device">Device information</param>
        /// <param name="arg1">Not used in this method</param>
        /// <param name="arg2">Not used in this method</param>
        /// <returns>True</returns>
        public object Method(IDevice device, object arg1, object arg2)
        {
            return Method();
        }

    }
}
