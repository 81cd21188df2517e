using System;
using System.Linq;
using System.Windows;
using System.ComponentModel.Composition;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.General;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.PropertyCollection;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Services.UI.Workspace;
using FenveZa.UICommon.WPFCustomControls;
using FenveZa.Slots;
using FenveZa.Transfers;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Commands;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.ActivityShell.Application.Services.Messages;
using ProjectConstants = FenveZa.Virgo.ProjectActivity.Constants.ProjectIds;
using SRProject = FenveZa.Virgo.Project.Drives.Strings.SR;

namespace FenveZa.Virgo.Project.Drives.Commands
{
    /// <summary>
    /// The command to upload values from physical device to the project drive.
    /// </summary>
    [ExportCommand("Project")]
    public sealed class UploadValuesToProjectDriveCommand : ProjectDriveSyncCommandBase
    {
        /// <summary>
        /// Instance to merge values from file
        /// </summary>
        [Import] private IDeviceMergeManager _merger = null;

        /// <summary>
        /// Set on each DoTransfer run and read later by the transfer-complete handler, so only one
        /// upload at a time can be tracked by one instance of this command.
        /// </summary>
        private IDrive _projectDevice;
        /// <summary>
        /// Holds the values read from the drive. It is created just before the transfer starts and
        /// is used as the merge source once the transfer completes.
        /// </summary>
        private IParameterFile _tempFile;

        /// <summary>
        /// Initializes a new instance of the <see cref="UploadValuesToProjectDriveCommand" /> class.
        /// </summary>
        public UploadValuesToProjectDriveCommand() :
            base(SRProject.UploadValuesToProjectDriveCommand_Title, 
                 "UploadValuesToProjectDriveCommand", 
                 typeof(ProjectDriveSyncCommandBase), 
                 SRProject.UploadValuesToProjectDriveCommand_Tooltip)
        {
            MessageString.IsUpload = true;
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/Upload.png");
        }

        /// <summary>
        /// Gets the sort index.
        /// </summary>
        /// <value>The sort index.</value>
        public override int SortIndex
        {
            get { return 100; }
        }

        /// <summary>
        /// Transfers the process.
        /// </summary>
        /// <param name="drive">The drive.</param>
        protected override void DoTransfer(IDrive drive)
        {
            Requires.NotNull(drive, "drive");

            // Read before anything else because it decides ownership: with a comms value provider
            // the online device is not disposed here, otherwise this command disposes it on every
            // exit path.
            bool isCommsVP = drive.ValueProvider is ICommsValueProvider;
            MessageString.Clear();
            _projectDevice = drive;

            IDevice onlineDrive;
            using (new WaitCursor())
            {
                onlineDrive = GetOnlineDevice(drive);
            }

            if (onlineDrive != null)
            {
                // Only a logged-in online drive is read. In any other state nothing happens and no
                // message is shown unless errors were already collected.
                if (onlineDrive.OnlineState.Equals(OnlineState.Logged))
                {
                    // Check if drive is the same as project drive
                    if (!BasicClassifierMatchCheck(onlineDrive, drive))
                    {
                        MessageString.AddError(string.Format(SRProject.UploadValuesToProjectDriveCommand_MasicMatchFail,
                            onlineDrive.Classifier?.DeviceName ?? SRProject.UnknownString,
                            drive.Classifier.DeviceName));
                    }
                    else
                    {
                        // Check if drive can silently merge
                        CanMergeStatus status = CanSilentMerge(onlineDrive, drive);

                        // With MergeOk no prompt is shown. Any other status goes to the switch,
                        // and a status the switch does not handle leaves the response at None, so
                        // the upload goes ahead.
                        if (status != CanMergeStatus.MergeOk)
                        {
                            MessageBoxResult userResponse = MessageBoxResult.None;

                            switch (status)
                            {
                                case CanMergeStatus.ModeModelMismatch:
                                    // Prompt user to confirm merge
                                    if (drive.Mode.Value != onlineDrive.Mode.Value && drive.Model.Value != onlineDrive.Model.Value)
                                    {
                                        userResponse = MessageDialog.Show
                                            (string.Format(SRProject.UploadValuesToProjectDriveCommand_Mismatch,
                                            drive.Mode,
                                            drive.Model,
                                            onlineDrive.Mode,
                                            onlineDrive.Model),
                                            SRProject.MismatchMessageTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.Yes);
                                    }
                                    else if (drive.Mode.Value != onlineDrive.Mode.Value)
                                    {
                                        userResponse = MessageDialog.Show
                                            (string.Format(SRProject.UploadValuesToProjectDriveModeCommand_Mismatch,
                                            drive.Mode,
                                            onlineDrive.Mode),
                                            SRProject.MismatchMessageTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.Yes);
                                    }
                                    else
                                    {
                                        userResponse = MessageDialog.Show
                                           (string.Format(SRProject.UploadValuesToProjectDriveModelCommand_Mismatch,
                                           drive.Model,
                                           onlineDrive.Model),
                                           SRProject.MismatchMessageTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.Yes);
                                    }

                                    break;
                                case CanMergeStatus.OptionMismatch:
                                    // Prompt user to confirm merge
                                    userResponse = MessageDialog.Show
                                        (SRProject.UploadValuesToProjectDriveCommand_OptionMismatch,
                                        SRProject.MismatchMessageTitle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.Yes);
                                    break;
                            }

                            // Only an explicit No cancels the upload. Yes, and a dialog closed
                            // without a choice, both continue.
                            if (userResponse == MessageBoxResult.No)
                            {
                                if (!isCommsVP)
                                {
                                    onlineDrive.Dispose();
                                }
                                return;
                            }
                        }

                        // Start transfer
                        _tempFile = new ParameterFile(); //Temp parameter file to store values
                        ISimpleTransferDialog transferDialog = IoC.GetInstance<ISimpleTransferDialog>();
                        // The rest of the upload runs in OnTransferDialogTransferComplete.
                        // DoTransfer returns before the merge finishes, and the merge reads the
                        // _projectDevice and _tempFile fields.
                        transferDialog.TransferComplete += OnTransferDialogTransferComplete;
                        transferDialog.TransferParameterFile(TransferDirection.FromDevice, _tempFile, onlineDrive, CloseDialogOptions.CloseOnSuccess);
                    }

                    // This disposal also runs on the error path when the classifiers do not match.
                    if (!isCommsVP)
                    {
                        onlineDrive.Dispose();
                    }
                }
            }
            
            // Errors collected during this pass are shown together in one dialog. MessageString is
            // cleared at the start of every DoTransfer.
            if (MessageString.HasError)
            {
                MessageDialog.Error(MessageString.ToString(), MessageString.Title);
            }
        }

        /// <summary>
        /// Runs after the transfer dialog reports a result. It merges custom menus, then parameter
        /// values, then properties into the project drive's file, saves the file, and reopens the
        /// value provider.
        /// </summary>
        private void OnTransferDialogTransferComplete(object sender, TransferCompleteArgs e)
        {
            // Continue only if the file was received from the drive or the transfer was aborted
            if (e.Result != TransferResult.Received && e.Result != TransferResult.Aborted)
            {
                return;
            }

            IParameterFile content = GetProjectDriveParameterFile(_projectDevice);
            if (content == null)
            {
                return;
            }

            IDrive offlineDrive = GetOfflineDrive(_projectDevice);

            // Nothing is merged unless an offline drive exists and the merger accepts the two
            // files as the same device type. Errors collected up to that point are still shown
            // below.
            if (offlineDrive != null && _merger.CanMerge(_tempFile, content, MergeDeviceTypeRestriction.MustBeSameType) == MergeResults.Success)
            {
                // Merge custom menus
                if (_projectDevice.ValueProvider is ICommsValueProvider)
                {
                    _merger.MergeCustomMenus(_tempFile, _projectDevice, MergeOptions.MergeViewCustomMenus | MergeOptions.MergeDefs | MergeOptions.UseFileMenuForeignKeysAndSources);

                    // remove old custom menu leftovers from valueprovider first that are no longer customised on the device otherwise when merging property values the custom drive/slot menu items will not be updated correctly
                    RemoveUndefinedCustomMenus(_projectDevice, content);
                }
                else
                {
                    // With a file value provider, a second online connection is opened just for
                    // the menu merge and is disposed when this block ends.
                    using (IDevice onlineDrive = GetOnlineDevice(_projectDevice))
                    {
                        if (onlineDrive != null)
                        {
                            _merger.MergeCustomMenus(onlineDrive, _projectDevice.ValueProvider as IFileValueProvider, MergeOptions.UpdateCustomMenusOnly | MergeOptions.UseFileMenuForeignKeysAndSources);

                            // Reconcile custom menu
                            ICustomMenuReconciler reconcile = IoC.TryGetInstance<ICustomMenuReconciler>();
                            if (reconcile != null)
                            {
                                // The same online device is passed as both arguments. The menu
                                // merge from the file and the menu cleanup run only when Reconcile
                                // returns true.
                                if (reconcile.Reconcile(onlineDrive, onlineDrive))
                                {
                                    _merger.MergeCustomMenus(_tempFile, onlineDrive, MergeOptions.MergeViewCustomMenus | MergeOptions.MergeDefs | MergeOptions.UseFileMenuForeignKeysAndSources);

                                    // remove old custom menu leftovers from valueprovider first that are no longer customised on the device otherwise when merging property values the custom drive/slot menu items will not be updated correctly
                                    RemoveUndefinedCustomMenusFromDriveAndSlots(onlineDrive, content);
                                }
                            }

                            //Close any view that relies on option file that is no longer valid
                            CloseRedundantOptionViews(onlineDrive, offlineDrive);
                        }
                        else
                        {
                            Logger.Error("Failed to get online device to merge custom  menus");
                        }
                    }
                }
                //End merge menus
                
                offlineDrive.DetachValueProviders(false);
                
                // The file is saved only when the merge succeeds. On failure it is left unsaved,
                // yet the properties are still merged and the provider is still reopened.
                if (_merger.Merge(MergeOptions.MergeOfflineValuesOnly, content, _tempFile, MergeDeviceTypeRestriction.MustBeSameType) == MergeResults.Success)
                {
                    content.Save();
                }
                else
                {
                    Logger.Error("The merging of uploaded data into the drive valueprovider reported an error - the VP could be in a unknown state");
                }

                // Merge properties and reopen the value provider
                _merger.MergeProperties(MergeOptions.MergeOfflineValuesOnly, offlineDrive, _tempFile);
                offlineDrive.OpenValueProvider(content);
            }

            if (MessageString.HasError)
            {
                MessageDialog.Error(MessageString.ToString(), MessageString.Title);
            }
        }

        /// <summary>
        /// Closes any workspace views that are no longer valid because of slots or custom menus changed from online upload
        /// </summary>
        private void CloseRedundantOptionViews(IDevice onlineDevice, IDevice offlineDevice)
        {
            // Only cards whose slot is occupied in the offline device are checked. A card is stale
            // when the online slot is empty or holds a different classifier, with version ignored.
            var workspaceManager = IoC.GetInstance<IWorkspaceManager>(ProjectConstants.WorkspaceManager);

            foreach (var slot in offlineDevice.Slots)
            {
                if (slot.Device == null)
                {
                    continue;
                }

                var cardOnline = onlineDevice.Slot(slot.Number).Device;

                // A version-only difference keeps the views open.
                if (cardOnline == null || !slot.Device.Classifier.EqualsIgnoreVersion(cardOnline.Classifier))
                {
                    //close all views associated with this card
                    workspaceManager.CloseAllViewsForObject(slot.Device);
                }
            }
        }

        /// <summary>
        /// Removes custom menus that are not defined on the device and its slots from the parameter file
        /// </summary>
        /// <param name="onlineDevice">The online device.</param>
        /// <param name="projectParamFile">The project parameter file.</param>
        private void RemoveUndefinedCustomMenusFromDriveAndSlots(IDevice onlineDevice, IParameterFile projectParamFile)
        {
            // The drive's own menus are pruned first, then each slot that has both a file value
            // provider and a fitted card online.
            RemoveUndefinedCustomMenus(onlineDevice, projectParamFile);

            foreach (var slot in onlineDevice.Slots)
            {
                var slotFile = projectParamFile.GetSlotValueProvider(slot.Number) as IFileValueProvider;
                if (slotFile != null)
                {
                    var device = slot.Device;

                    if (device != null)
                    {
                        RemoveUndefinedCustomMenus(device, slotFile);
                    }
                }
            }
        }

        /// <summary>
        /// Clears custom menus in the file that are not user customised on the device
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="file">The file value provider.</param>
        private void RemoveUndefinedCustomMenus(IDevice device, IFileValueProvider file)
        {
            // Only menus that are customisable on the device but not user-customised there are
            // candidates. A file menu is cleared only if the file still marks it as
            // user-customised, so clearing again changes nothing.
            var menus = device.Menus.Where(menu => menu.IsCustomisable && !menu.IsUserCustomised);

            foreach (var menu in menus)
            {
                var fileMenu = file.Menu(menu.Number);
                if (fileMenu != null && fileMenu.IsUserCustomised)
                {
                    file.ClearMenu(fileMenu.Number);
                }
            }
        }
    }
}
