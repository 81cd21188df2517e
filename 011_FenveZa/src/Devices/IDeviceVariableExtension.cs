namespace FenveZa.Devices
{
    /// <summary>
    /// A named device variable range supplied by a plug-in (exported with
    /// DeviceVariableMetadataAttributes).
    /// </summary>
    public interface IDeviceVariableExtension
    {
        decimal Minimum(IDevice device);

        decimal Maximum(IDevice device);
    }
}
