using System;
using FenveZa.ActivityShell.Commands;

namespace FenveZa.Services.Devices
{
    /// <summary>
    /// Base of the commands that print a report about a device (the drive summary); subclasses decide from the
    /// command context which device is printed.
    /// </summary>
    public abstract class DevicePrintCommandBase : Command
    {
        protected DevicePrintCommandBase(string text, string name, Type ownerType, string tooltip)
            : base(text, name, ownerType, tooltip)
        {
        }
    }
}
