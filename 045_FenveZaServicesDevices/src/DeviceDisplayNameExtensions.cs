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

        /// <summary>
        /// The device's display name, or its comms address when it has no name (the parameter file editor's title).
        /// </summary>
        public static string GetDisplayNameOrAddress(this IDevice device)
        {
            return string.IsNullOrEmpty(device.DisplayName) ? (device as IDeviceBase)?.ConnectionSettings?.Address?.ToString() : device.DisplayName;
        }
    }
}
