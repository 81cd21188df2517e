/*
 * Removes an option module from the drive slot it occupies, but only for options that are neither
 * hidden nor internal and that have a parent drive. Availability and executability use the same
 * test, and execution repeats it before closing the option's workspace views and emptying its
 * slot.
 */
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.Devices.Commands.Strings;
using FenveZa.Services.UI.Workspace;
using FenveZa.Slots;

namespace FenveZa.Services.Devices.Commands
{
    [ExportCommand]
    public class RemoveOptionModuleCommand : DeviceControlCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveOptionModuleCommand"/> class.
        /// </summary>
        public RemoveOptionModuleCommand() : base(SR.RemoveOption_Title, nameof(RemoveOptionModuleCommand), typeof(DeviceControlCommand), SR.RemoveOption_ToolTip)
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/RemoveOptionModuleCommand.png");
        }

        public override int SortIndex => 700;

        /// <summary>
        /// Availability reuses the execute check, so the command is offered only when it can
        /// actually run.
        /// </summary>
        protected override bool OnIsAvailable(CommandContext commandContext) => OnCanExecute(commandContext);

        protected override bool OnCanExecute(CommandContext commandContext)
        {
            if (commandContext.Parameter is IOption option)
            {
                return !option.IsHidden && !option.IsInternal && option.ParentDrive != null;
            }
             
            return false;
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            // Repeats the OnCanExecute conditions, so any other parameter makes execution a no-op.
            if (commandContext.Parameter is IOption option && option.IsHidden == false && option.IsInternal == false && option.ParentDrive != null)
            {
                var drive = option.ParentDrive;
                // Views showing the option are closed first, while it is still attached to its
                // drive.
                IoC.GetInstance<IWorkspaceManager>("Virgo.Activity.Project.WorkspaceManager").CloseAllViewsForObject(option);
                // Clearing the Device of the option's own slot is what detaches the module from
                // the drive.
                drive.Slot(option.SlotNumber).Device = null;
            }
        }
    }
}
