using FenveZa.ActivityShell.Commands;

namespace FenveZa.Services.Devices
{
    /// <summary>
    /// The context a <see cref="DeviceCommand"/> runs with; the parameter is the device (or the item) the command
    /// acts on.
    /// </summary>
    public class DeviceCommandContext : CommandContext
    {
        public DeviceCommandContext(object sender, object parameter)
            : base(sender, parameter)
        {
        }

        public DeviceCommandContext(string context, object sender, object parameter)
            : base(context, sender, parameter)
        {
        }
    }
}
