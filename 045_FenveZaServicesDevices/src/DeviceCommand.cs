using System;
using FenveZa.ActivityShell.Commands;

namespace FenveZa.Services.Devices
{
    /// <summary>
    /// Base of the commands that act on a device or a project item; they create, and run with, a
    /// <see cref="DeviceCommandContext"/>. Subclasses override OnisAvailable and OnExecute for that context.
    /// </summary>
    public abstract class DeviceCommand : Command
    {
        protected DeviceCommand(string text, string name, Type ownerType)
            : base(text, name, ownerType)
        {
        }

        protected DeviceCommand(string text, string name, Type ownerType, string tooltip)
            : base(text, name, ownerType, tooltip)
        {
        }

        protected DeviceCommand(string text, string name, Type ownerType, string tooltip, string description)
            : base(text, name, ownerType, tooltip, description)
        {
        }

        protected override CommandContext OnCreateContext(object sender, object parameter)
        {
            return new DeviceCommandContext(sender, parameter);
        }

        protected override CommandContext OnCreateContext(string context, object sender, object parameter)
        {
            return new DeviceCommandContext(context, sender, parameter);
        }

        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            return OnisAvailable(ToDeviceContext(commandContext));
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            OnExecute(ToDeviceContext(commandContext));
        }

        /// <summary>
        /// Whether the command is offered for the context; false unless a subclass says otherwise.
        /// </summary>
        protected virtual bool OnisAvailable(DeviceCommandContext commandContext)
        {
            return false;
        }

        protected abstract void OnExecute(DeviceCommandContext commandContext);

        private static DeviceCommandContext ToDeviceContext(CommandContext commandContext)
        {
            if (commandContext == null || commandContext is DeviceCommandContext)
            {
                return commandContext as DeviceCommandContext;
            }

            return new DeviceCommandContext(commandContext.Context, commandContext.Sender, commandContext.Parameter);
        }
    }
}
