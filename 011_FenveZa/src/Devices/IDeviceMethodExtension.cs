namespace FenveZa.Devices
{
    /// <summary>
    /// A named device method supplied by a plug-in (exported with DeviceMethodMetadataAttributes).
    /// </summary>
    public interface IDeviceMethodExtension
    {
        object Method(IDevice device, object arg1, object arg2);
    }
}
