namespace FenveZa.Setup.Services.Devices.Proxies {

    /// <summary>
    /// Marker for the capability proxies that IDeviceServices.GetDeviceProxy hands out for a device.
    /// </summary>
    public interface IProxy {
    }
}
