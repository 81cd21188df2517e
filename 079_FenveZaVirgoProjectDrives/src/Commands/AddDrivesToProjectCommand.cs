using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils;
using FenveZa.Comms.Discovery;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Parameters.Raw;
using FenveZa.Services.Devices;
using FenveZa.Setup.Telemetry;
using FenveZa.Slots;
using FenveZa.Virgo.Project.Drives.Functions;
using FenveZa.Virgo.Project.Drives.Strings;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.ProjectActivity.Workspace.ViewModels;

namespace FenveZa.Virgo.Project.Drives.Commands
{
	/// <summary>
	/// Command to add drives to the current Virgo project.
	/// </summary>
	[ExportCommand]
	public class AddDrivesToProjectCommand : Command
	{
		/// <summary>
		/// Delay in milliseconds; it yields the UI thread so the progress overlay can render the
		/// last appended line before the next step runs.
		/// </summary>
		private const int ProgressUpdateDelay = 2;

		[Import]
		private IProgressOverlay _progress = null;

		[Import]
		private IProjectManager _projectManager = null;

		[Import]
		private IConnectionManager _connectionManager = null;

		[Import]
		private IOnlineManager _onlineManager = null;

		/// <summary>
		/// Contexts that supply their own progress display; when invoked from one of these, this
		/// command neither starts nor stops the overlay itself.
		/// </summary>
		private readonly List<string> _hideOverlaySenders = new List<string>{"ScanAndAddDrivesCommand"};

		private bool _showOverlay = true;

		/// <summary>
		/// Initializes a new instance of the <see cref = "AddDrivesToProjectCommand" /> class.
		/// </summary>
		public AddDrivesToProjectCommand()
			: base(SR.AddDrivesToProjectCmdText, "AddDrivesToProjectCommand",
				typeof (DeviceCommand))
		{
			ImageUri = PackUriHelper.CreateAssemblyRelativeUri(@"/Images/CreateDriveCommand.png");
		}

		/// <summary>
		/// Gets a value indicating whether to show this command as button on the ribbon bar rather than a menu item
		/// </summary>
		public override bool HasImage
		{
			get { return true; }
		}

		/// <inheritdoc/>
		protected override async void OnExecute(CommandContext commandContext)
		{
			// The overlay decision is stored in a field, so it is reset on every execution and a
			// previous caller's choice never carries over.
			if (this._hideOverlaySenders.Contains(commandContext.Context))
			{
				this._showOverlay = false;
			}
			else
			{
				this._showOverlay = true;
			}

			var d = commandContext.Parameter;
			// Anything other than a sequence of scanned drives is ignored; an empty sequence gets
			// through and ends with the "no drives" message.
			var drives = d as IEnumerable<INetworkScanDrive>;
			if (drives == null)
			{
				Logger.Debug("CommandContext.Parameter was not in the correct format.");
				return;
			}

			var proj = _projectManager.CurrentProject;
			
			// This will only happen as a result of an improper implementation of the AddDrivesToProjectCommand
			// being surfaced somewhere else. The only other place it should appear is on an active project's ribbon bar group.
			if (proj == null)
			{
				Logger.Error("No project found. Cannot add drives");
				return;
			}
			
			if (this._showOverlay && _progress != null)
			{
				_progress.Start(string.Format(SR.ProgressAddDrivesTitleFormat, proj.Name));
				_progress.ThrowIfCancellationRequested();
				// FB29562 - Updating overlay message on load to give a better user experience.
				_progress.AppendProgressLine(SR.AddDrivesToProjectCommand_AttemptAdd);
				// FB30274 - Wait for overlay to actually appear before continuing otherwise message doesn't
				// update properly.
				await Task.Delay(ProgressUpdateDelay);
			}

			// Captured once here and passed into background work, because Task.Run threads do not
			// carry the UI thread's culture.
			var currentUiCulture = Thread.CurrentThread.CurrentUICulture;

			var addedDrives = new List<IDrive>();
			using (TelemetryProvider.StartChildAction("Adding drives to Project", "project", null))
			{
				foreach (var drive in drives)
				{
					// Drives are processed one at a time, so each scanned drive's connection is
					// opened and closed before the next begins.
					var driveAdded = await ProcessDrive(_projectManager, drive, currentUiCulture, _progress, _connectionManager);

					// FB25697 - General feedback on failure to add the drive.
					if (driveAdded == null)
					{	
						if (this._showOverlay && _progress != null)
						{
							// FB30274 - Wait for overlay to actually appear before continuing otherwise message doesn't
							// update properly.
							_progress.AppendProgressLine(string.Format(SR.AddDrivesToProjectCommand_FailedAddAtAddress,
								drive.ConnectionAddress));
							await Task.Delay(ProgressUpdateDelay);
						}
						continue;
					 }

					addedDrives.Add(driveAdded);

					// FB30274 - Wait for overlay to actually appear before continuing otherwise message doesn't
					// update properly.
					await Task.Delay(ProgressUpdateDelay);

					// Only drives that were created are added to the project; failures are
					// reported in the overlay and skipped.
					proj.AddDrive(driveAdded);

					// FB30547 - Wait for drive to fully initialise before continuing otherwise overlay message
					// doesn't display and commands don't function properly.
					await Task.Delay(ProgressUpdateDelay);
				}
			}

			// FB28473 - Save the project and set the drive to go online only if at least one drive was added successfully.
			// Prevents issues when the project is closed without any drives being added (due to wifi outage for example).
			if (addedDrives.Any())
			{
				// FB30274 - Wait for overlay to actually appear before continuing otherwise message doesn't
				// update properly.
				await Task.Delay(ProgressUpdateDelay);

				// Saving happens before the startup views open and before going online, so the
				// drives exist in the saved project first.
				proj.Save();

				// FB31415 - Open the plant window after saving to ensure the drive exists (especially whilst offline)
				// to prevent contextual control issues.
				Functions.AddDriveFunctions.OpenDriveStartupViews(addedDrives.First());
				
                // FB32253 - Go online with the modeSelector set correctly based on the drive mode read.
                foreach (var addedDrive in addedDrives)
                {
                    // A failure to go online is only logged; the drive stays in the saved project
                    // either way.
                    var onlineResult =_onlineManager.SetDriveOnline(addedDrive, MismatchBehaviour.UseOnlineAlwaysAsk,
                        DriveOnlineOptions.UpdateHardwareVersion);
                    if (!onlineResult)
                    {
                        Logger.Warn("Failed to go online after adding drive to project");
                    }
                }
			}

			if (this._showOverlay && _progress != null)
			{
				// FB23656 - change overlay close behaviour so that form closes unless there are problems.
				if (addedDrives.Any())
				{
					// On success the overlay closes on its own at Stop; when nothing was added it
					// stays open so the user can read the failure lines.
					_progress.IsManuallyClosable = false;
				}
				else
				{
					_progress.IsManuallyClosable = true;
					// FB27892 - Ensure the overlay text is updated before Stop() is called.
					_progress.AppendProgressLine(SR.AddDrivesToProjectCommand_NoDrives);

					// FB30274 - Wait for overlay to actually appear before continuing otherwise message doesn't
					// update properly.
					await Task.Delay(ProgressUpdateDelay);
				}

				_progress.Stop();
			}
		}

		/// <summary>
		/// Attempts to create a drive based on the values in the NetworkScanDrive instance. The NetworkScanDrive must have been created from the drive scan.
		/// </summary>
		/// <param name="projectManager">The project manager</param>
		/// <param name="drive">The details of the drive to add.</param>
		/// <param name="currentUiCulture">The current UI culture</param>
		/// <param name="progress">The progress overlay to report progress against.</param>
		/// <param name="connectionManager">The connection manager</param>
		/// <returns>A new IDrive, or null if adding failed.</returns>
		public static async Task<IDrive> ProcessDrive(IProjectManager projectManager, INetworkScanDrive drive, CultureInfo currentUiCulture, IProgressOverlay progress, IConnectionManager connectionManager)
		{
			// Stays null when either argument is null or creation fails, which the caller treats
			// as a failed add.
			IDrive driveAdded = null;
			if (projectManager != null && drive != null)
			{
				// FB26230 - Make drive creation and upload of parameters async.
				await Task.Run(() =>
				{
					driveAdded = AddDriveFunctions.CreateDrive(projectManager, drive, currentUiCulture);
				});
				if (driveAdded != null)
				{
					//Need to upload the project parameter file too
					var connection = connectionManager.GetConnection(driveAdded.ConnectionSettings,
						InitialConnectionState.Connect);
					// Read timeout of 4000 for the parameter file transfer; the same options are
					// reused for every slot.
					var options = new FileReadWriteOptions { Timeout = 4000 };

					// FB26230 - Made parameter file transfer async
					var file = await ReadFileBytesInternal(progress, connection, "/par/diff", options);

					// FB24893 - Drives retain their current description upon re-adding.
					string description = driveAdded.DisplayName;

					// A missing file does not undo the add: the drive is still returned with its
					// created values and the failure is reported.
					if (file != null)
					{
						// FB26140 - Call the single apply file bytes function.
						AddDrivesToProjectCommand.ApplyBinaryFileToDrive(0, driveAdded, file);
					}
					else
					{
						// FB25697 - Generic error message to log against in case of upload failure.
						progress.AppendProgressLine(string.Format(SR.AddDrivesToProjectCommand_ProcessDrive_FailedUpload, connection.Settings.Address));
						Logger.Error(string.Format("Failed to upload parameters for drive at {0}.", connection.Settings.Address));
					}

					// Restores the name held before the file was applied, because applying the
					// file can overwrite DisplayName.
					if (!string.IsNullOrEmpty(description))
					{
						driveAdded.DisplayName = description;
					}

					// The drive connection is closed before the slot connections are opened, so at
					// most one is open at a time.
					connection.Terminate();

					// Do the same for drive slots
					foreach (var slot in driveAdded.Slots.Where(c => c.Device != null))
					{
						// Family 500 devices and the two listed classifiers are skipped, as are
						// slots whose parameter list is present but empty.
						if (!Products.IsFamily(slot.Device.Classifier, 500))
						{
							var slotParameters = slot.Device.Parameters;
							bool hasNoParameters = slotParameters != null && slotParameters.Count() == 0;
							if (!hasNoParameters && !Products.IsOneOf(slot.Device.Classifier, 65840) &&
							    !Products.IsOneOf(slot.Device.Classifier, 65844))
							{
								var slotConnectionSettings = (slot.Device as IConnectionSettingsProvider)?.Settings;
								if (slotConnectionSettings != null)
								{
									var slotConnection = connectionManager.GetConnection(slotConnectionSettings,
										InitialConnectionState.Connect);
									// FB26230 - Made file transfer async.
									var slotFile = await ReadFileBytesInternal(progress, slotConnection, "/par/diff", options);

									if (slotFile != null)
									{
										// FB26140 - Call the single apply file bytes function.
										AddDrivesToProjectCommand.ApplyBinaryFileToDrive(slot.Number, driveAdded, slotFile);
									}
									else
									{
										// FB25697 - Generic error message to log against in case of upload failure.
										progress.AppendProgressLine(string.Format(SR.AddDrivesToProjectCommand_ProcessDrive_FailedUpload, slotConnection.Settings.Address));
										Logger.Error(string.Format("Failed to upload parameters for slot at {0}.", slotConnection.Settings.Address));
									}
									slotConnection.Terminate();
								}
							}
						}
					}
				}
			}

			return driveAdded;
		}

        /// <summary>
        /// Transfers a specified file from the Targets drive.
        /// </summary>
        public static Task<byte[]> ReadFileBytesInternal(IProgressOverlay progress, IConnection connection, string sourceFile, FileReadWriteOptions options)
		{
			return Task.Run(() =>
			{
				// The completion source receives either the transfer-complete event or an
				// immediate null when the read cannot start; the IsCompleted check stops a second
				// result from throwing.
				var tcs = new TaskCompletionSource<byte[]>();
				EventHandler<TransferCompleteEventArgs> handler = null;
				handler = (sender, args) =>
				{
					var fileOperations = sender as ICommsFileOperations;
					if (fileOperations != null)
					{
						// Unsubscribes on the first completion so a later transfer on the same
						// connection does not fire this handler again.
						fileOperations.FileTransferComplete -= handler;
					}

					if (!tcs.Task.IsCompleted)
					{
						tcs.SetResult(args.Ok ? args.ReadFileBytes : null);
					}
				};
				// Subscribes before starting the read so a fast completion cannot be missed.
				connection.FileOperations.FileTransferComplete += handler;
                if (!connection.FileOperations.ReadFileBytes(sourceFile, options))
                {
                    tcs.SetResult(null);
                }
				// Task.Run unwraps this returned task, so the caller awaits the transfer result
				// rather than the start of the transfer.
				return tcs.Task;
			});
		}

        /// <summary>
        /// Slot 0 means the drive itself and any other number means that slot. Returns false when
        /// the device has no parameter file or the data holds no parameters.
        /// </summary>
        public static bool ApplyBinaryFileToDrive(int slot, IDevice offlineDrive, byte[] data)
        {
            if (offlineDrive.ValueProvider is IParameterFile file)
            {
                var rpf = RawParameterFile.FromArray(data);
                if (rpf != null && rpf.NumberOfParameters > 0)
                {
                    IClassifier desiredClassifier = null;

                    if (slot == 0)
                    {
                        if (rpf.FileType == RawParameterFileType.ClassifierFile)
                        {
                            var classifier = rpf.DeviceConfiguration;
                            if (classifier != null)
                            {
                                // Values missing from the file's configuration keep the drive's
                                // current mode, region and model.
                                offlineDrive.Mode = classifier.Mode ?? offlineDrive.Mode;
                                offlineDrive.Region = classifier.Region ?? offlineDrive.Region;
                                offlineDrive.Model = classifier.Model ?? offlineDrive.Model;
                            }

                            if (offlineDrive is IDrive drive)
                            {
                                // Defaulting before the merge means parameters absent from the
                                // file end up at defaults for the new region, while comms settings
                                // are kept.
                                drive.Default(offlineDrive.Region, DefaultScope.All, DefaultOptions.KeepCommsSettings);
                            }

                            desiredClassifier = offlineDrive.Classifier;
                        }
                    }
                    else
                    {
                        var device = offlineDrive.Slot(slot)?.Device;
                        if (device is IDrive drive)
                        {
                            drive.Default(device.Region, DefaultScope.All, DefaultOptions.KeepCommsSettings);
                        }

                        // For slots the classifier comes straight from the file, and it may be
                        // null.
                        desiredClassifier = rpf.DeviceConfiguration?.Classifier;
                    }

                    // insert the current file over the top of the device (similar to going online but not removing any unmatched parameters in the file)
                    var result = rpf.MergeIntoParameterFile(file, slot, desiredClassifier, offlineDrive) ==
                                 ParameterFileStatus.OK;

                    if (result)
                    {
                        var device = (slot == 0) ? offlineDrive : offlineDrive?.Slot(slot)?.Device;
                        var parameters = device?.Parameters;
                        if (parameters != null)
                        {
                            // Each value is read once after a successful merge; the result is
                            // discarded.
                            foreach (var parameter in parameters)
                            {
                                var value = parameter.Value;
                            }
                        }
                    }
                    
                    return result;
                }
            }

            return false;
        }
    }
}
