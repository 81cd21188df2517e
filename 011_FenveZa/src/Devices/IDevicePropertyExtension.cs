namespace FenveZa.Devices
{
    /// <summary>
    /// A named device property supplied by a plug-in (exported with
    /// DevicePropertyMetadataAttributes).
    /// </summary>
    public interface IDevicePropertyExtension
    {
        object GetProperty(IDevice device);

        bool SetProperty(IDevice device, object arg1, object arg2, object arg3);
    }
}
