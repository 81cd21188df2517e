using FenveZa.Devices;

namespace FenveZa.Setup.Controls.Devices
{
    public static class DeviceControlsHelper
    {
        /// <summary>
        /// The drive an option module sits in; null when the device is not an option.
        /// </summary>
        public static IDevice GetOptionParentDrive(IDevice device)
        {
            return (device as IOption)?.ParentDrive;
        }
    }
}
