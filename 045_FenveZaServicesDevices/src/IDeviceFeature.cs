using FenveZa.Devices;

namespace FenveZa.Services.Devices
{
    /// <summary>
    /// A device-feature plug-in: told when a device is created or loaded, and may add commands.
    /// </summary>
    public interface IDeviceFeature : IFeature
    {
        void OnDeviceCreation(IDevice device);

        void OnDeviceLoading(IDevice device);
    }
}
