using System.Linq;
using FenveZa.Devices;
using FenveZa.Menus;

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

        /// <summary>
        /// An option module's setup menu: the parent drive's option setup menu for the module's slot (as the drive
        /// health finds it); null when the device is not an option or the drive has no such menu.
        /// </summary>
        public static IMenu GetOptionSetupMenu(IDevice device)
        {
            return GetOptionParentDrive(device)?.Menus
                .FirstOrDefault(m => m.Type == MenuSubType.OptionSetup && m.SlotNumber == device.SlotNumber);
        }
    }
}
