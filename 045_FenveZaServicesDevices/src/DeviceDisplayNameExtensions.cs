namespace FenveZa.Devices
{
    /// <summary>
    /// The display name with the comms address of a drive (IDrive.DisplayNameWithAddress); null for anything else.
    /// </summary>
    public static class DeviceDisplayNameExtensions
    {
        public static string GetDisplayNameWithAddress(this IDeviceConfiguration device)
        {
            return (device as IDrive)?.DisplayNameWithAddress;
        }
    }
}
