namespace FenveZa.Services.Discovery.DeviceDiscoveryService
{
    using FenveZa.Devices;
    using FenveZa.Devices.Implementation;

    /// <summary>
    /// Classifier look-up by numbers over an <see cref="IDeviceProvider"/>.
    /// </summary>
    internal static class DeviceProviderExtensions
    {
        /// <summary>
        /// The classifier of the device the provider makes for the family, product and version
        /// values; null when it makes none.
        /// </summary>
        public static IClassifier GetClassifier(this IDeviceProvider provider, int family, int product, int version)
        {
            IDevice device = provider.GetDevice(new Classifier(family, product, version));
            return device != null ? device.Classifier : null;
        }
    }
}
