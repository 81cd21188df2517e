namespace FenveZa.Devices
{
    /// <summary>
    /// The kind of device image; the name is the image folder in the device support data.
    /// </summary>
    public enum DeviceImageType
    {
        Render
    }
}
