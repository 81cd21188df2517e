using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using FenveZa.ActivityShell.Application.Systems;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.General;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Files;
using FenveZa.JetBrains.Annotations;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Services.Files;
using FenveZa.Services.Files.Filestore;
using FenveZa.Services.TransferManager.UI.Strings;
using FenveZa.Slots;
using FenveZa.Transfers;
using FenveZa.UICommon.WPFCustomControls;

namespace FenveZa.Services.TransferManager.UI.Commands
{
	/// <summary>
	/// Exported command that downloads a parameter file to a connected drive, reached from a drive,
	/// from a file under a drive, or from a drive and file pair.
	/// </summary>
	[ExportCommand]
	public sealed class TransferFileToPhysicalDriveCommand : FileAndPhysicalDriveTransferCommand
	{
		[Import]
		private ITransferFileOpener _transferFileOpener;

		[Import]
		private IFilestorePathHelper _filestorePathHelper;

		[Import(typeof(Services.Devices.Parameters.IParameterFileService))]
		private Services.Devices.Parameters.IParameterFileService _parFileService;

		/// <summary>
		/// Initializes a new instance of the <see cref="TransferFileToPhysicalDriveCommand"/> class.
		/// </summary>
		public TransferFileToPhysicalDriveCommand()
			: base(SR.TransferFileCommandText, "TransferFileToPhysicalDriveCommand", typeof(FileAndPhysicalDriveTransferCommand), SR.TransferFileCommandTooltip)
		{
			ImageUri = Common.Utils.PackUriHelper.CreateAssemblyRelativeUri("/Images/TransferFileToPhysicalDriveCommand.png");
		}

		/// <inheritdoc />
		public override int SortIndex
		{
			get => 200;
		}

		/// <inheritdoc />
		protected override bool OnIsAvailable(CommandContext commandContext)
		{
			// Any device offers the command, since the file is picked later in a dialog.
			if (commandContext.Parameter is IDevice)
			{
				return true;
			}

			if ( commandContext.Parameter is IFileObject file )
			{
				// Files are offered only for the TypeP and TypeF hints; other file types do not
				// show the command.
				if ( file.FileTypeHint == KnownFileTypes.TypeP || file.FileTypeHint == KnownFileTypes.TypeF )
				{
					return true;
				}
			}

			return false;
		}

		/// <inheritdoc />
		protected override bool OnCanExecute(CommandContext commandContext)
		{
			// Looser than OnIsAvailable: any file object may execute, and a file with no device
			// above it ends in the error log rather than a transfer.
			return commandContext.Parameter is IDevice || commandContext.Parameter is IFileObject;
		}

		/// <inheritdoc />
		protected override void OnExecute(CommandContext commandContext)
		{
			// isTempDevice must stay false unless GetConnectedDevice made a new instance, so that
			// only that instance is disposed at the end.
			IParameterFile pfToDisplay = null;
			IDevice source = null;
			bool isTempDevice = false;

			if ( commandContext.Parameter is IDevice drv )
			{
				pfToDisplay = this.PromptForFileToDownload(drv);

				if ( pfToDisplay == null )
				{
					// User did not select a file to download
					return;
				}

				source = GetConnectedDevice(drv, out isTempDevice);
			}
			else if ( commandContext.Parameter is IFileObject fileObject )
			{
				// The file's owning device is found by walking up its parents; with no device
				// above it, nothing is loaded and the error below is logged.
				source = fileObject.RecursiveParentLookup<IDevice>();

				if ( source != null )
				{
					// The file is loaded against the project device before swapping to a connected
					// one, so that loading uses the project drive.
					pfToDisplay = this.LoadFileFromPath(fileObject.FilePath, source);

					if ( pfToDisplay == null )
					{
						// Could not load file, or user canceled
						return;
					}

					// This reassigns source, so from here on it may be a temporary connected
					// instance rather than the project device.
					source = GetConnectedDevice(source, out isTempDevice);
				}
			}
			else if ( commandContext.Parameter is KeyValuePair<IDrive, IParameterFile> file )
			{
				pfToDisplay = file.Value;
				if ( pfToDisplay == null )
				{
					// User did not select a file to download
					return;
				}

				source = GetConnectedDevice(file.Key, out isTempDevice);

                // Conversion is checked against the connected device, so a file built for other
                // settings is converted before it is sent.
                if(source != null && this._parFileService.RequiresConversion(pfToDisplay, source, out _))
                {
                    pfToDisplay = this._parFileService.Convert(pfToDisplay, source);
                }
			}
			else
			{
				Logger.Error("Command executed with unknown parameters");
				return;
			}

			if ( source != null )
			{
				DownloadFileToDevice(source, pfToDisplay);
			}
			else
			{
				Logger.Error("A device and file could not be located to invoke the file to device command");
			}

			// Only a temporary instance from the drive finder is disposed; the caller's own device
			// is left alive.
			if ( isTempDevice && source != null)
			{
				source.Dispose();
			}
		}

		/// <summary>
		/// Invokes a transfer to <see cref="device"/> using <paramref name="file"/> as the source
		/// </summary>
		/// <param name="device">Device to download to</param>
		/// <param name="file">File to download to device</param>
		private static void DownloadFileToDevice([NotNull] IDevice device, [NotNull] IParameterFile file)
		{
			Requires.NotNull(device, nameof(device));
			Requires.NotNull(file, nameof(file));

			ISimpleTransferDialog dg = IoC.GetInstance<ISimpleTransferDialog>();
			// Test automation asks the dialog to close itself so that no user input is needed; the
			// interactive path keeps the dialog's default closing.
			if ( SystemInfo.IsTestAutomationModeActive )
			{
				dg.TransferParameterFile(TransferDirection.FileToPhysicalDevice, file, device, CloseDialogOptions.Close);
			}
			else
			{
				// The extended dialog gives an interactive download variant when it is available;
				// otherwise the plain dialog is used as it is.
				if ( dg is Services.TransfersEx.ISimpleTransferDialogEx dgEx )
				{
					dg = dgEx.ForInteractiveDownload();
				}

				dg.TransferParameterFile(TransferDirection.FileToPhysicalDevice, file, device);
			}
		}

		/// <summary>
		/// Only CTItem devices can prompt, because the last path and custom places are keyed by
		/// project item; other devices return null and the command stops.
		/// </summary>
		private IParameterFile PromptForFileToDownload([NotNull] IDevice device)
		{
			Requires.NotNull(device, nameof(device));
			if ( device is CTItem ctItem )
			{
				string intitialPath = _filestorePathHelper.GetLastPath(FileStoreIdentifiers.ParameterFileStore, ctItem);
                string userSelection = _transferFileOpener.GetUserSelectedFile(TransferType.FileToPhysicalDevice, intitialPath, this.TryBuildCustomPlaces(ctItem));
				if ( !string.IsNullOrEmpty(userSelection) )
				{
					// The folder is remembered only when a file was chosen, so cancelling keeps
					// the previous start folder.
					_filestorePathHelper.SetLastPath(FileStoreIdentifiers.ParameterFileStore, ctItem, System.IO.Path.GetDirectoryName(userSelection));
				}

				return this.LoadFileFromPath(userSelection, device);
			}
			return null;
		}

        private IParameterFile LoadFileFromPath(string filepath, IDevice drv = null)
        {
            // Null is rejected, but an empty path, such as a cancelled picker, returns null
            // without any message.
            Requires.NotNull(filepath, nameof(filepath));
            if (string.IsNullOrEmpty(filepath))
            {
                return null;
            }

            if (!System.IO.File.Exists(filepath))
            {
                DisplaySelectedFileNotExist();
                return null;
            }

            // A null result means the file could not be built or converted for this drive, so a
            // warning is shown instead.
            IParameterFile parameterFileToDisplay = base.CreateSourceParameterFile(filepath, drv as IDrive);
            if (parameterFileToDisplay != null)
            {
                return parameterFileToDisplay;
            }

            MessageDialog.Warning(SR.DisplaySelectedFileConversionIncomplete, SR.DisplaySelectedFileConversionIncompleteTitle);
            return null;
        }

        // There are times when a device may not be online but a connected device already exists
        // If we created a temp device we return isTempDevice true so that it is disposed after use
		[CanBeNull]
		private IDevice GetConnectedDevice([NotNull] IDevice drv, out bool isTempDevice)
		{
			isTempDevice = false;
			// A device that is already connected is returned as it is and is never marked
			// temporary.
			if ( drv.OnlineState.Equals(OnlineState.Connected) )
			{
				return drv;
			}

			if ( ConnectedDriveFinder != null )
			{
				IDevice onlinedrv = ConnectedDriveFinder.Value.FindConnectedDrive(drv, true);
				if ( onlinedrv != null )
				{
					// A found drive is used only once its state has been queried; otherwise the
					// user is told there is no comms and the instance is disposed here.
					if ( onlinedrv.ConfigurationState == ConfigurationState.DriveStateQueried )
					{
						// Creates temp connected device instance
						isTempDevice = true;
						return onlinedrv;
					}

					ShowNoCommsMessage();
					onlinedrv.Dispose();
				}
			}

			return null;
		}

		private static void DisplaySelectedFileNotExist()
		{
			MessageDialog.Warning(SR.DisplaySelectedFileNotExist_Caption, SR.DisplaySelectedFileNotExist_Title);
		}

		/// <summary>
		/// Displays a genral file picker and invokes a transfer
		/// This should throw a warning if no file is selected
		/// If the drive is not online and throws an exception (as there was disk error caused by being disconnected, error message should be shown)
		/// </summary>
		/// <param name="drive"> drive on which a transfer has to be done </param>
		protected override void DoTransfer(IDevice drive)
		{
			Requires.NotNull(drive, nameof(drive));
			// Passing no project item means that no last path or custom places are used.
			this.DoTransfer(drive, null);
		}


        /// <summary>
        /// If this command is accessed from an item in the project these  places may be exposed in the transfer helper dialos
        /// </summary>
        /// <param name="drive"></param>
        /// <returns></returns>
        private string[] TryBuildCustomPlaces(CTItem drive)
        {
            if (drive == null)
            {
                return null;
            }

            // The parameter store comes first and then the macro store; null is returned rather
            // than an empty array when neither exists.
            var customPlaces = new System.Collections.Generic.List<string>();
            string paramFileStorePath = this._filestorePathHelper.GetFilestorePath(FileStoreIdentifiers.ParameterFileStore, drive);
            if (paramFileStorePath != null)
            {
                customPlaces.Add(paramFileStorePath);
            }

            string macrosFileStorePath = this._filestorePathHelper.GetFilestorePath(FileStoreIdentifiers.MacroFileStore, drive);
            if (macrosFileStorePath != null)
            {
                customPlaces.Add(macrosFileStorePath);
            }

            if (customPlaces.Any())
            {
                return customPlaces.ToArray();
            }

            return null;
        }

    }
}
