using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.General;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.JetBrains.Annotations;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Services.Files;
using FenveZa.Services.Files.Filestore;
using FenveZa.Services.TransfersEx;
using FenveZa.Services.TransferManager.UI.Strings;
using FenveZa.Slots;
using FenveZa.Transfers;
using FenveZa.UICommon.WPFCustomControls;
using ActivityCommand = FenveZa.ActivityShell.Commands.Command;
using FenveZa.Files;
namespace FenveZa.Services.TransferManager.UI.Commands
{
    /// <summary>
    /// Exported command that reads a connected drive into a new parameter file, merges in project
    /// values, and adds the file to the file store.
    /// </summary>
    [ActivityShell.Commands.ExportCommand]
    public class TransferPhysicalDriveToFileCommand : FileAndPhysicalDriveTransferCommand
    {
        [Import(typeof(Services.Devices.Parameters.IParameterFileService))] private Services.Devices.Parameters.IParameterFileService _parFileService;
        [Import] private ITransferFileSaver _transferFileSaver;
        [Import] private IFilestorePathHelper _filestorePathHelper;

        /// <summary>
        /// Initializes a new instance of the <see cref="TransferPhysicalDriveToFileCommand"/> class.
        /// </summary>
        public TransferPhysicalDriveToFileCommand()
            : base(
                SR.TransferDriveCommandText, "TransferPhysicalDriveToFileCommand", typeof(FileAndPhysicalDriveTransferCommand), SR.TransferDriveCommandTooltip)
        {
            ImageUri = Common.Utils.PackUriHelper
                                        .CreateAssemblyRelativeUri(
                                                "/Images/TransferPhysicalDriveToFileCommand.png");
        }

        /// <inheritdoc />
        public override int SortIndex
        {
            get => 100;
        }

        /// <inheritdoc />
        /// <remarks>This method needs to return true for a falsely dirty drive as they are both
        /// Saveable/NotDownloaded and we need to be able to transfer them
        ///
        /// For test automation we also invoke a transfer for failed transfers.
        /// It is too difficult to access the object invoking this command and reject the transfer at this point
        /// </remarks>
        protected override bool OnIsAvailable(ActivityShell.Commands.CommandContext commandContext)
        {
            // A TypeP file shows the command, but OnCanExecute accepts only devices, so it stays
            // disabled for files.
            return commandContext.Parameter is IDevice ||
                   (commandContext.Parameter as IFileObject)?.FileTypeHint == KnownFileTypes.TypeP;
        }

        /// <inheritdoc />
        protected override bool OnCanExecute(ActivityShell.Commands.CommandContext commandContext)
        {
            return commandContext.Parameter is IDevice;
        }

        /// <inheritdoc />
        protected override void OnExecute(ActivityShell.Commands.CommandContext commandContext)
        {
            // The "SilentExecution" context marks a save on close or disconnect; here it affects
            // only the pair form.
            bool silent = commandContext.Context == "SilentExecution";
            if (commandContext.Parameter is IDevice drv)
            {
                if (drv.OnlineState.Equals(OnlineState.Connected))
                {
                    this.DoTransfer(drv, drv as CTItem);
                }
                else
                {
                    if (ConnectedDriveFinder != null)
                    {
                        // The temporary connected instance is disposed when the transfer returns,
                        // so it must not be kept by DoTransfer.
                        using (var onlinedrv = ConnectedDriveFinder.Value.FindConnectedDrive(drv, true))
                        {
                            if (onlinedrv != null)
                            {
                                if (onlinedrv.ConfigurationState == ConfigurationState.DriveStateQueried)
                                {
                                    // The read comes from the connected instance, while the
                                    // project item still decides paths and menu merging.
                                    this.DoTransfer(onlinedrv, drv as CTItem);
                                }
                                else
                                {
                                    ShowNoCommsMessage();
                                }
                            }
                        }
                    }
                }
            }
            else if ( commandContext.Parameter is KeyValuePair<IDevice, IParameterFile> fileAndDriveKvp )
            {
                drv =  fileAndDriveKvp.Key;
                var parFile =  fileAndDriveKvp.Value;
                if (drv.OnlineState.Equals(OnlineState.Connected))
                {
                    DoTransfer(drv, drv as CTItem, parFile, silent);
                }
                else
                {
                    if (ConnectedDriveFinder != null)
                    {
                        using (var onlinedrv = ConnectedDriveFinder.Value.FindConnectedDrive(drv, true))
                        {
                            if (onlinedrv != null)
                            {
                                if (onlinedrv.ConfigurationState == ConfigurationState.DriveStateQueried)
                                {
                                    // The read comes from the connected instance, while the
                                    // project item still decides paths and menu merging.
                                    this.DoTransfer(onlinedrv, drv as CTItem, parFile, silent);
                                }
                                else
                                {
                                    ShowNoCommsMessage();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Displays a dialog save picker and invokes a transfer
        /// This should throw a warning if no file is selected.
        /// </summary>
        /// <param name="drive"> drive on which a transfer has to be done </param>
        protected override void DoTransfer(IDevice drive)
        {
            Requires.NotNull(drive, nameof(drive));

            this.DoTransfer(drive, null);
        }


        /// <summary>
        /// Transfers the parameters of <paramref name="drive"/> into <paramref name="pf"/> and merges the project values into the file
        /// </summary>
        /// <param name="silent">
        /// If a silent save (for save & close or disconnect), should not add the file to the device structure and should
        /// close the dialog immediately after invoking the transfer
        /// </param>
        /// <remarks>
        /// I do not believe that drive will ever be something different than their project drive -
        /// but the pattern has been copied from the device to file logic and as such has been kept
        /// </remarks>
        protected void DoTransfer([NotNull] IDevice drive, [CanBeNull] CTItem projectDrive, IParameterFile pf, bool silent)
        {
            ISimpleTransferDialog dgDevicetoFile = IoC.GetInstance<ISimpleTransferDialog>();
            if (dgDevicetoFile != null)
            {
                // In silent mode the dialog prompts to save and closes itself; otherwise it closes
                // when the transfer ends.
                dgDevicetoFile.TransferParameterFile(TransferDirection.PhysicalDeviceToFile, pf, drive, silent ? CloseDialogOptions.PromptToSaveAndClose : CloseDialogOptions.Close);
                if (!dgDevicetoFile.UserCancelled)
                {
                    using (new WaitCursor())
                    {
                        // Set devices firmware into parameter file

                        pf.FirmwareVersion = drive.FirmwareVersion;
                        foreach (var slot in drive.Slots)
                        {
                            if (slot != null && slot.Device != null)
                            {
                                // Slot firmware is copied only for slots that have a device
                                // fitted; empty slots keep whatever the file had.
                                pf.Slot(slot.Number).FirmwareVersion = slot.Device.FirmwareVersion;
                            }
                        }

                        var mergeManager = IoC.TryGetInstance<IDeviceMergeManager>();
                        if (mergeManager != null)
                        {
                            // Merging targets the project drive when one is given, so that project
                            // values override what was read from the device.
                            IDevice p = projectDrive as IDevice ?? drive;
                            var resetOnSave = true;

                            // Custom menus are reconciled only for an offline project drive; a
                            // connected one already holds the drive's menus.
                            if (p.OnlineState == OnlineState.Offline)
                            {
                                // Merge in device menus
                                if (projectDrive is IDevice projDevice)
                                {
                                    // Merge given drive into project drive if custom menus do not match
                                    mergeManager.MergeCustomMenus(drive, projDevice.ValueProvider as IFileValueProvider, MergeOptions.Menus);
                                    // Select and setup custom menu
                                    var reconciler = IoC.TryGetInstance<ICustomMenuReconciler>();
                                    if (reconciler != null && reconciler.Reconcile(drive, drive))
                                    {
                                        // Merge  project drive back into file
                                       mergeManager.MergeCustomMenus(pf, drive, MergeOptions.OriginalStatus | MergeOptions.Menus);
                                       // Once menus have been merged back into the file, block
                                       // parameters are not overwritten for an offline project
                                       // drive.
                                       resetOnSave = false;
                                    }
                                }
                            }
                            // Merge existing Virgo values over device values
                            MergeOptions options = MergeOptions.FilteredParameters | MergeOptions.OverwriterValues | MergeOptions.AddParameters;
                            // A non-short-circuit OR; both sides are cheap booleans, so the result
                            // is the same as with ||.
                            if ((p.OnlineState == OnlineState.Connected) | resetOnSave)
                            {
                                options |= MergeOptions.OverwriteBlockParameters;
                            }
                            if (p.OnlineState == OnlineState.Offline)
                            {
                                // An offline project drive has no live reference values, so the
                                // merge is told to skip them.
                                options |= MergeOptions.WithoutReferenceValue;
                            }


                            // Slots are merged and the file saved only when the top-level merge
                            // succeeds; otherwise the file stays unsaved.
                            if (mergeManager.Merge(pf, p, options)== MergeResults.Ok)
                            {
                                foreach (var slot in p.Slots)
                                {
                                    if (slot.Device != null)
                                    {
                                        mergeManager.Merge(pf.Slot(slot.Number), slot.Device, options);
                                    }
                                }

                                pf.Save();
                            }
                        }
                    }

                    // On a silent transfer we dont mind which project drive the entry is added to / no user interaction is allowed - so no need to add to entry so quick return
                    if (!silent && !string.IsNullOrEmpty(pf.FullPath))
                    {
						this._transferFileSaver.TryAddFileToFilestore(FileStoreIdentifiers.ParameterFileStore, projectDrive as IDevice, pf.FullPath);
                    }
                }
                else
                {
                    // Clean up
                    try
                    {
                        // On cancel, the file created on disk before the transfer is removed; a
                        // failed delete is only logged.
                        if (!string.IsNullOrEmpty(pf.FullPath))
                        {
                            System.IO.File.Delete(pf.FullPath);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Cleanup only
                        ActivityCommand.Logger.Warn(ex, "Failed to delete file after user cancelled operation");
                    }
                }
            }
        }

        protected override void DoTransfer([NotNull] IDevice drive, [CanBeNull] CTItem projectDrive)
        {
            Requires.NotNull(drive, nameof(drive));
            var drivename = this._transferFileSaver.SanitizeFileName(string.IsNullOrEmpty(drive.DisplayName)
                                                                         ? drive.Classifier.DeviceName
                                                                         : drive.DisplayName);

            // For example, a drive named Pump1 at 14:05 on 2024-03-01 gives "Pump1-(2024-03-01
            // 1405)" followed by the parameter file extension.
            string defaultFileName = drivename + "-" +
                                     $@"({DateTime.Now.ToString("yyyy-MM-dd HHmm")})" + ParameterFileExtensions.ParameterFile;

            string initialPath = this._filestorePathHelper.GetLastPath(FileStoreIdentifiers.ParameterFileStore, projectDrive);
            string fullChosenPath;
            try
            {
                // With no remembered folder, the save dialog opens without custom places.
                if ( string.IsNullOrEmpty(initialPath) )
                {
                    fullChosenPath = this._transferFileSaver.GetUserSelectedSavePath(TransferType.FileToPhysicalDevice, defaultFileName, string.Empty);
                }
                else
                {
                    fullChosenPath = this._transferFileSaver.GetUserSelectedSavePath(TransferType.FileToPhysicalDevice, defaultFileName, initialPath, this.TryBuildCustomPlaces(projectDrive));
                }
            }
            catch (Exception)
            {
                // Any failure while preparing the save dialog is reported as a disconnected drive.
                MessageDialog.Warning(SR.TransferFailedDriveDisconnected, SR.TransferFailed);
                return;
            }

            //fullpath will not be empty only on success file save dialog
            if (!string.IsNullOrEmpty(fullChosenPath))
            {
                var pf = this._parFileService.CreateEmptyParameterFile();
                // The file is created at the chosen path before the transfer; on cancel,
                // DoTransfer deletes it again.
                pf.Create(fullChosenPath);
                // The full path is left out of the serialised content, so the saved file does not
                // record its own location.
                pf.ParameterSerialisationOptions |= ParameterSerialisationOptions.ExcludeFullPath;
                pf.FileType = FenveZa.Parameters.ParameterFileType.Normal;
                pf.Classifier = drive.Classifier;
                pf.Mode = drive.Mode;
                pf.Model = drive.Model;
                pf.Region = drive.Region;
                pf.Language = drive.Language;
                pf.DisplayName = drive.DisplayName;
                pf.SerialNumber = drive.SerialNumber;
                pf.FirmwareVersion = drive.FirmwareVersion;
                // Never silent here, so after a successful transfer the file is always offered to
                // the file store.
                this.DoTransfer(drive, projectDrive, pf, false);

                // Remember this folder...
                _filestorePathHelper.SetLastPath(FileStoreIdentifiers.ParameterFileStore, projectDrive, System.IO.Path.GetDirectoryName(fullChosenPath));
            }
        }

        /// <summary>
        /// If this command is accessed from an item in the project these  places may be exposed in the transfer helper dialos
        /// </summary>
        /// <param name="drive"></param>
        /// <returns></returns>
        private string[] TryBuildCustomPlaces([NotNull] CTItem drive)
        {
            // Unlike the file-to-drive command, only the parameter store is offered, because a
            // save targets parameter files.
            var customPlaces = new System.Collections.Generic.List<string>();

            string paramFileStorePath = this._filestorePathHelper.GetFilestorePath(FileStoreIdentifiers.ParameterFileStore, drive);
            if (paramFileStorePath != null)
            {
                customPlaces.Add(paramFileStorePath);
            }

            return customPlaces.Any() ? customPlaces.ToArray() : null;
        }
    }
}
