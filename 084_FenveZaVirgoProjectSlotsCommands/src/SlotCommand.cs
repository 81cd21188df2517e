using FenveZa.ActivityShell.Commands;
using FenveZa.Virgo.ProjectActivity.Slots.Commands;
using System;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Slots;

namespace FenveZa.Virgo.Project.Slots.Commands
{
    /// <summary>
    /// Represents a slot command in the project activity
    /// </summary>
    public abstract class SlotCommand : DeviceCommand, ISlotCommand
    {
        /// <summary>
        /// Create an instance of a SlotCommand.
        /// </summary>
        /// <param name="text">The display text of the command.</param>
        /// <param name="name">The command name.</param>
        /// <param name="ownerType">The type of the owner class, used to lookup 
        /// the command text.</param>
        protected SlotCommand(string text, string name, Type ownerType)
            : base(text, name, ownerType)
        {
        }

        /// <summary>
        /// Create an instance of a SlotCommand.
        /// </summary>
        /// <param name="text">The display text of the command.</param>
        /// <param name="name">The command name.</param>
        /// <param name="ownerType">The type of the owner class, used to lookup
        /// the command text.</param>
        /// <param name="tooltip">The command tooltip.</param>
        protected SlotCommand(string text, string name, Type ownerType, string tooltip)
            : base(text, name, ownerType, tooltip)
        {
        }

        /// <summary>
        /// Create an instance of a SlotCommand.
        /// </summary>
        /// <param name="text">The display text of the command.</param>
        /// <param name="name">The command name.</param>
        /// <param name="tooltip">The command tooltip.</param>
        /// <param name="description">The command description.</param>
        /// <param name="ownerType">The type of the owner class, used to lookup 
        /// the command text.</param>
        protected SlotCommand(string text, string name, Type ownerType, string tooltip, string description)
            : base(text, name, ownerType, tooltip, description)
        {
        }

        /// <summary>
        /// Determines if the command is available from the supplied command 
        /// context.
        /// </summary>
        /// <param name="commandContext">The command context to examine.</param>
        /// <returns>True if the command is available, otherwise false.</returns>
        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            // This command is offered only when the context parameter is an ISlot. The "is" check
            // already returns false for null, so the null test adds no extra case.
            return commandContext.Parameter != null && commandContext.Parameter is ISlot;
        }
    }
}
