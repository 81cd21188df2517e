using System;
using System.Linq;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Common.Utils.General;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Transfers;
using FenveZa.Services.TransfersEx;
using FenveZa.UICommon.WPFCustomControls;
using FenveZa.Virgo.Project.Drives.Strings;
using FenveZa.Virgo.ProjectActivity.Commands;
using FenveZa.Virgo.ProjectActivity.Drives.Online;

namespace FenveZa.Virgo.Project.Drives.Commands
{
	/// <summary>
	/// Command to download the project values to a drive.
	/// </summary>
	[ExportCommand("Project")]
	public sealed class DownloadProjectValuesToDriveCommand : ProjectDriveSyncCommandBase
	{
		private bool _autoStart;

		/// <summary>
		/// Contexts in which the download runs without the interactive transfer dialog.
		/// </summary>
		private readonly string[] _autoStartContexts = new string[] { Strings.SR.NoInteractionDownloadContext };

		/// <summary>
		/// Initializes a new instance of the <see cref="DownloadProjectValuesToDriveCommand"/> class.
		/// </summary>
		public DownloadProjectValuesToDriveCommand()
			: base(SR.DownloadProjectValuesToDriveCommand_Title,
				"DownloadProjectValuesToDriveCommand",
				typeof(ProjectDriveSyncCommandBase),
				SR.DownloadProjectValuesToDriveCommand_Tooltip)
		{
			ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/Download.png");
		}

		/// <summary>
		/// Gets the sorting index for the command.
		/// </summary>
		public override int SortIndex
		{
			get { return 101; }
		}

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="commandContext">The context in which the command has been executed.</param>
		protected override void OnExecute(CommandContext commandContext)
		{
			IDrive driveToTransfer = commandContext.Parameter as IDrive;
			if (driveToTransfer != null)
			{
				// Set on every execution, so an automatic run never leaves later manual runs
				// non-interactive.
				this._autoStart = this._autoStartContexts.Contains(commandContext.Context);
				DoTransfer(driveToTransfer);
			}
		}

		/// <summary>
		/// Starts a download of a project drive. Ask for a confirmation from the user. Checks fist whether drive is online and checks the conformity of classifiers.
		/// The classifiers of the drives have to match exactly.
		/// </summary>
		/// <param name="drive">The target drive.</param>
		protected override void DoTransfer(IDrive drive)
		{
			Requires.NotNull(drive, "drive");

			// Errors collect across the checks below and are shown together at the end.
			MessageString.Clear();

            // With a comms value provider the drive's values live on the device, so the online
            // device is not disposed afterwards.
            bool offlineConnection = drive.ValueProvider is FenveZa.Parameters.Values.ICommsValueProvider;

            IDevice onlineDrive;
			using (new WaitCursor())
			{
				// Gets the drive nvm contents or null and displays error dialog.
				onlineDrive = GetOnlineDevice(drive);
			}

			if (onlineDrive != null)
			{
				if (onlineDrive.OnlineState.Equals(OnlineState.IsOnline))
				{
					// No download is attempted while the device reports this under-voltage state.
					if (onlineDrive.IsHeliumUnderVoltage())
					{
						MessageString.AddError(string.Format(SR.HeliumUnderVoltageError,
							drive.Classifier.DeviceName));
					}
					else if (BasicClassifierMatchCheck(onlineDrive, drive))
					{
						try
						{
							if (offlineConnection)
							{
								var serviceProvider = IoC.GetInstance<IOfflineParameterResolver>();

								// Failure is only logged; the download still goes ahead with the
								// project's values.
								if (serviceProvider?.Resolve(drive, drive.OfflineDrive) != true)
								{
									Logger.Warn("Failed to resolve online change to offline device before downloading");
								}
							}

							// Save first, so the file on disk matches what is downloaded even if
							// it was never edited.
							IParameterFile parameterFile = GetProjectDriveParameterFile(drive);
							if (parameterFile != null)
							{
								// FB16129 - Save the par file directly to the project directory so that a parameter file
								// that wasn't altered still gets saved to the project directory.
								parameterFile.Save();

								ISimpleTransferDialog cop;
								if (!_autoStart)
								{
									cop = IoC.GetInstance<ISimpleTransferDialogEx>().ForInteractiveDownload();
								}
								else
								{
									var std = IoC.GetInstance<ISimpleTransferDialogEx>();
									cop = std;
								}

								cop.TransferParameterFile(TransferDirection.Write, parameterFile, onlineDrive, CloseDialogOptions.CloseOnSuccess);
							}
						}

						catch (System.ArgumentException ex)
						{
							// Only argument errors are caught; they are shown as a generic
							// download error.
							Logger.Error(ex, "Download to drive command");
							MessageDialog.Error(SR.DownloadProjectValuesCmdErrorText,
								SR.DownloadProjectValuesCmdErrorTitle);
						}

					}
					else
					{
						// Device types are not the same, display error dialog and abort.
						MessageString.AddError(string.Format(SR.UploadValuesToProjectDriveCommand_MasicMatchFail,
							onlineDrive.Classifier.DeviceName, drive.Classifier.DeviceName));
					}

                    if (!offlineConnection)
                    {
                        // Disposed only when the connection was opened for this command; a drive
                        // already online keeps its device.
                        onlineDrive.Dispose();
                    }
                }
            }


            if (MessageString.HasError)
			{
				MessageDialog.Error(MessageString.ToString(), MessageString.Title);
				return;
			}
		}
	}
}
