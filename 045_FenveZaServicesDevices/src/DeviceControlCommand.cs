using System;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Devices;

namespace FenveZa.Services.Devices
{
    /// <summary>
    /// Base of the commands that act on a device (save to NV, reset, defaults, mode, connection,
    /// rename...). Commands of this kind are found by their owner type typeof(DeviceControlCommand).
    /// </summary>
    public abstract class DeviceControlCommand : Command
    {
        protected DeviceControlCommand(string text, string name, Type ownerType, string tooltip)
            : base(text, name, ownerType, tooltip)
        {
        }

        /// <summary>
        /// The device a command parameter stands for: the device itself or the device a visual
        /// structure wraps; anything else, including null, gives null.
        /// </summary>
        public static IDevice GetDevice(object parameter)
        {
            if (parameter is IDevice device)
            {
                return device;
            }

            return (parameter as VisualStructure)?.DataObject as IDevice;
        }

        /// <summary>
        /// As GetDevice, but only a drive or an option module; any other device gives null.
        /// </summary>
        public static IDevice GetDriveOrOption(object parameter)
        {
            var device = GetDevice(parameter);
            return device is IDrive || device is IOption ? device : null;
        }

        /// <summary>
        /// True for an MCi option module (MCi200, MCi205, MCi210 and their V2 versions), whose user program the transfer
        /// manager's program commands handle as a file of its own.
        /// </summary>
        public static bool IsMciOptionModule(IDevice device)
        {
            return device is IOption && device.Classifier.IsOneOf(Products.MCi200, Products.MCi205, Products.MCi210, Products.MCi200V2, Products.MCi205V2, Products.MCi210V2);
        }
    }
}
