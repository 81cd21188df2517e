using FenveZa.Services.Devices;
using FenveZa.Virgo.ProjectActivity.Slots.Management;
using FenveZa.Virgo.Project.Slots.Management;
using NLog;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Utils;
using FenveZa.Core;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.Project.Slots.Strings;
using FenveZa.Virgo.ProjectActivity.Constants;
using Devices = FenveZa.Devices;
using FenveZa.Core.Data;
using FenveZa.Slots;

namespace FenveZa.Virgo.Project.Slots.Commands
{
    /// <summary>
    /// This command can be used to remove an option module in a slot on a drive in a project activity.
    /// </summary>
    [ExportCommand(NavigationItems.Project)]
    public class RemoveOptionModuleCommand : SlotCommand
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// This is filled in by MEF composition after construction, so it is only used in
        /// OnCanExecute, never in the constructor.
        /// </summary>
        [Import]
        private ISlotInspector _slotInspector;

        /// <summary>
        /// Constructor of the RemoveOptionModuleCommand class.
        /// </summary>
        public RemoveOptionModuleCommand()
            : base(SR.RemoveOptionModuleCommandText, "RemoveOptionModuleInProjectCommand", typeof(SlotCommand), SR.RemoveOptionModuleCommandToolTip)
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/RemoveOptionModuleCommand.png");
        }
        
        /// <summary>
        /// Specifies the sort index of the command.
        /// </summary>
        public override int SortIndex
        {
            // Commands are ordered by this index, and 100 places this one after commands that keep
            // the default.
            get { return 100; } // higher than the default
        }

        /// <summary>
        /// Specifies if the command is executable in the current command context.
        /// </summary>
        /// <param name="commandContext"></param>
        /// <returns></returns>
        protected override bool OnCanExecute(CommandContext commandContext)
        {
            SlotAssigner slotAssigner = new SlotAssigner(commandContext);
            if (!slotAssigner.IsValid)
            {
                return false;
            }

            // A slot with no device has no module to remove. An inspector that reports the slot as
            // not editable also disables the command.
            return (slotAssigner.Slot.Device != null) && _slotInspector.IsSlotEditable(slotAssigner.Drive, slotAssigner.Slot);
        }

        /// <summary>
        /// Executes the command in the current command context.
        /// </summary>
        /// <param name="commandContext"></param>
        protected override void OnExecute(DeviceCommandContext commandContext)
        {
            SlotAssigner slotAssigner = new SlotAssigner(commandContext);
            if (!slotAssigner.IsValid)
            {
                return;
            }
            
            // Ask confirmation to the user
            if (MessageDialog.Show(SR.RemoveOptionModuleConfirmation, SR.RemoveOptionModuleConfirmation_Title, MessageBoxButton.OKCancel,
                                   MessageBoxImage.Warning, MessageBoxResult.OK) == MessageBoxResult.Cancel)
            {
                // Only an explicit Cancel aborts the command; any other dialog result goes on with
                // the removal.
                return;
            }

            // Close workspace(s) of option with slot information first. These can include a script open on this option
            var workspaceManager = IoC.GetInstance<IWorkspaceManager>(ProjectIds.WorkspaceManager);
            // Views must close before anything is removed, since an open script on this option
            // could still hold the module or its files. If any view refuses to close, nothing is
            // deleted and the module stays in its slot.
            if (workspaceManager.CloseAllViewsForObject(slotAssigner.Slot.Device))
            {
                // The option that is being removed
                var option = slotAssigner.Slot.Device as Devices.IOption;

                // Folder deletion and removal share one try block so that a failed delete skips
                // RemoveOption and Dispose. The module then stays assigned and the user sees the
                // failure dialog.
                try
                {
                    // First delete the slot folder before removing the option module. If that fails don't remove the option module
                    DeleteSlotFolder(option);
                    // Delete the option
                    slotAssigner.RemoveOption();

                    // Dispose comes only after the option is out of the slot, so the slot never
                    // keeps a disposed device. The null check covers a slot device that is not an
                    // IOption.
                    option?.Dispose();
                }
                catch (Exception e)
                {
                    // The same message is logged for a failure in RemoveOption or Dispose, even
                    // though those steps do not touch the folder.
                    Logger.Error(e, "Failed to delete slot folder");
                    MessageDialog.Show(SR.RemoveOptionModuleFailed, SR.RemoveOptionModuleConfirmation_Title,
                        MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                }
            }
        }

        /// <summary>
        /// Delete the associated slot folder from disk for the specified option module.
        /// </summary>
        /// <param name="option">The option module to delete the slot folder for.</param>
        private void DeleteSlotFolder(Devices.IOption option)
        {
            // A slot device that is not an IOption arrives here as null. In that case there is no
            // folder to look up, and the removal goes ahead.
            if (option == null)
            {
                return;
            }
            if (option.ParentDrive == null)
            {
                Logger.Warn($"Cannot find slot folder for option module {option.Classifier} in slot {option.SlotNumber} because parent drive is not defined.");
                return;
            }
            // The drive's folder path comes only from CTItem.FilePath, so a drive of another type
            // is logged and skipped. Removal of the module still goes ahead.
            if (!(option.ParentDrive is CTItem driveCTItem))
            {
                Logger.Warn($"Cannot find slot folder for slot {option.SlotNumber} on drive {option.ParentDrive.DisplayNameWithAddress} because parent drive is not a {nameof(CTItem)}.");
                return;
            }
            var driveFolder = driveCTItem.FilePath;
            // An empty path means the drive has no folder on disk. Each early return here logs a
            // warning and lets the module removal continue.
            if (string.IsNullOrEmpty(driveFolder))
            {
                Logger.Warn($"Cannot find slot folder for slot {option.SlotNumber} on drive {option.ParentDrive.DisplayNameWithAddress} because drive folder is not specified.");
                return;
            }
            if (!Directory.Exists(driveFolder))
            {
                Logger.Warn($"Cannot find slot folder for slot {option.SlotNumber} on drive {option.ParentDrive.DisplayNameWithAddress} because drive folder does not exist: {driveFolder}.");
                return;
            }
            // The folder name is the slot number after "Slot", so slot 2 maps to
            // "<driveFolder>\Slot2".
            var slotFolderName = $"Slot{option.SlotNumber}";
            var slotFolder = Path.Combine(driveFolder, slotFolderName);
            // If the slot folder is already missing, there is nothing to delete and the method
            // returns without logging.
            if (!Directory.Exists(slotFolder))
            {
                return;
            }
            Logger.Debug($"Deleting slot folder {slotFolder} for option module {option.Classifier} in slot {option.SlotNumber} on drive {option.ParentDrive.DisplayNameWithAddress}.");
            // The recursive delete takes all files under the slot folder with it. It throws if any
            // of them is locked or read-only, and that throw stops the removal in OnExecute.
            Directory.Delete(slotFolder, true);
        }
    }
}
