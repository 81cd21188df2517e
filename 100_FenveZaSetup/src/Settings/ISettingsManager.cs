/*
 * Declares a lookup of the settings provider for a device.
 */
namespace FenveZa.Setup.Settings {

    using FenveZa.Devices;
    public interface ISettingsManager {
        ISettingsProvider GetDeviceSettings(IDevice device);
    }
}
