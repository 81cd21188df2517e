using System;
using FenveZa.ActivityShell.Commands;

namespace FenveZa.Services.Devices
{
    /// <summary>
    /// Base of the commands that work on a device through its connection (see
    /// <see cref="NewConnectedDeviceArgs"/> for the device found to be connected).
    /// </summary>
    public abstract class ConnectedDeviceCommand : Command
    {
        protected ConnectedDeviceCommand(string text, string name, Type ownerType, string tooltip)
            : base(text, name, ownerType, tooltip)
        {
        }
    }
}
