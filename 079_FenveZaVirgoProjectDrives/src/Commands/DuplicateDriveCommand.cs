using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using FenveZa.ActivityShell.Commands;
using FenveZa.Connection;
using FenveZa.Core.Data;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Constants;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.Project.Drives.Strings;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.Virgo.Project.Drives.Commands
{
	/// <summary>
	/// Command that duplicates a drive in the current project
	/// </summary>
	[ExportCommand("Project")]
	public class DuplicateDriveCommand : Command
	{
		#region Fields

		/// <summary>
		/// The logger
		/// </summary>
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// The maximum number of attempts to create a new drive name or comms address.
		/// </summary>
		private const int MaxAttempts = 100;

		/// <summary>
		/// The project manager.
		/// </summary>
		[Import]
		private IProjectManager _projectManager;

		/// <summary>
		/// The drive factory.
		/// </summary>
		[Import]
		private IDriveFactory _driveFactory;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DuplicateDriveCommand"/> class.
		/// </summary>
		public DuplicateDriveCommand() : base(
			SR.DuplicateDriveCommand_Title, "DuplicateDriveCommand", typeof(Command), SR.DuplicateDriveCommand_Tooltip)
		{
			this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/DuplicateDriveCommand.png");
		}

		#endregion

		#region Properties

		/// <inheritdoc/>
		public override int SortIndex
		{
			get
			{
				return 500;
			}
		}

		#endregion

		#region Methods

		/// <inheritdoc/>
		protected override bool OnCanExecute(CommandContext commandContext)
		{
			var drive = commandContext.Parameter as IDrive;
			// Only offline drives can be duplicated; a null parameter or a non-drive makes the
			// comparison false, so the command is disabled.
			return drive?.OnlineState == OnlineState.Offline;
		}

		/// <inheritdoc/>
		protected override bool OnIsAvailable(CommandContext commandContext)
		{
			// Offered only from the project tree context, and only when the selected node is a
			// drive.
			if (commandContext.Context != ProjectIds.ProjectTreeCommandContext)
			{
				return false;
			}

			return commandContext.Parameter is IDrive;
		}

		/// <inheritdoc/>
		protected override void OnExecute(CommandContext commandContext)
		{
			var drive = commandContext.Parameter as IDrive;
			if (drive == null)
			{
				Logger.Warn("Cannot execute command because context is not a drive");
				return;
			}

			// Duplication works by copying the drive's backing file, so a drive without a
			// parameter file as its value provider cannot be duplicated.
			var parameterFile = drive.ValueProvider as IParameterFile;
			if (parameterFile == null)
			{
				Logger.Warn("Cannot execute command because value provider is not a parameter file");
				return;
			}

			var project = _projectManager.CurrentProject;
			if (project == null)
			{
				Logger.Warn("Cannot execute command because there is no current project");
				return;
			}

			// generate new display name
			var newDriveName = this.GetNewDriveName(project, drive);

			// generate new comms address
			var newCommsAddress = this.GetNewCommsAddress(project, drive);
			if (newCommsAddress == null)
			{
				Logger.Warn("Cannot execute command because no comms address could be generated");
				return;
			}

			// The name and address are worked out before any file is touched; an empty name or the
			// original address can come back when no unique value is found, and a failure to work
			// out the address stops the command above.
			Logger.Info($"Duplicating drive '{drive.DisplayName}' at {drive.ConnectionSettings.Address.DisplayStringNoSlot} as '{newDriveName}' at {newCommsAddress.DisplayStringNoSlot}");
			try
			{
				// flush and save drive
				drive.SaveToValueProvider(false);

				// create a temporary file and create a drive from it
				var temporaryFileName = Path.GetTempFileName();
				// Copying after the save above makes the temporary file hold the drive's current
				// values, not the last saved ones.
				File.Copy(parameterFile.FullPath, temporaryFileName, true);

				// create a drive based on the file we've just copied
				// it doesn't make sense to create an official drive
				// as it will automatically add itself to the project and not to
				// a drive folder! This drive will therefore only be used for file copying
				var temporaryDrive = _driveFactory.CreateDrive(project, temporaryFileName);
				// The temporary drive takes the new name and saves it, so the name travels into
				// the folder that the final drive is built from.
				temporaryDrive.DisplayName = newDriveName;
				temporaryDrive.SaveToValueProvider(false);

				// now copy all files in the backup location over to the new drive location
				this.CopyDriveFiles(drive, temporaryDrive, parameterFile);

				// next we create a folder-based drive in the project and copy
				// the files we've just backed up to it
				if (temporaryDrive is not CTItem temporaryDriveItem)
				{
					Logger.Warn("Temporary drive is not a CTItem");
					return;
				}

				// The final drive is built from the temporary drive's folder, so that folder must
				// already exist and hold the copied files.
				var temporaryDriveFolder = temporaryDriveItem.FilePath;
				if (!Directory.Exists(temporaryDriveFolder))
				{
					Logger.Warn($"Drive folder does not exist: '{temporaryDriveFolder}'");
					return;
				}

				var temporaryDi = new DirectoryInfo(temporaryDriveFolder);
				var newDrive = _driveFactory.CreateDrive(project, temporaryDi);
				if (newDrive == null)
				{
					Logger.Warn($"Failed to create drive from folder '{temporaryDriveFolder}'");
					return;
				}

				// change comms address
				newDrive.ConnectionSettings.Address = newCommsAddress;
				// The address is set and saved before the drive joins the project, so the project
				// save writes the new address.
				newDrive.SaveToValueProvider(false);

				// save project (which should save drive)
				project.AddDrive(newDrive);
				project.Save();

				// Dispose of the temporary drive and delete the backup file
				temporaryDrive.Dispose();
				// Cleanup only runs on success; an early return or an exception leaves the
				// temporary drive undisposed and the temporary file on disk.
				File.Delete(temporaryFileName);
			}
			catch (Exception ex)
			{
				Logger.Warn(ex, "Failed to create duplicate drive");
			}
		}

		/// <summary>
		/// Generates a new display name for the given drive.
		/// </summary>
		/// <param name="project">Current project.</param>
		/// <param name="originalDrive">The drive to duplicate.</param>
		private string GetNewDriveName(IProject project, IDrive originalDrive)
		{
			string displayName;
			try
			{
				// take current drive name and remove any white-space from the end
				var oldDriveName = originalDrive.DisplayName.Trim();
				// A blank name stays blank; numbering is skipped for unnamed drives.
				if (string.IsNullOrEmpty(oldDriveName))
				{
					Logger.Debug("Original drive was unnamed therefore the duplicate drive will also be unnamed");
					return string.Empty;
				}

				Logger.Debug($"Generating new drive name based on '{oldDriveName}'");

				// create names that we need to avoid
				var driveNames = this.GetDriveNames(project);

				// now generate a new name based on an incrementing number
				var i = 0;
				// Names are padded to fit 16 characters: with attempt 1 the suffix is " - 2" (4
				// characters), so a long name is cut to 12 characters, e.g. "Conveyor Drive A"
				// gives "Conveyor Dri - 2". Numbering starts at 2 because the original counts as
				// the first.
				do
				{
					// increment counter
					i++;

					// number to append is one more than iteration
					var appendValue = i + 1;

					// create the string we're going to append
					var appendStr = $" - {appendValue}";

					// calculate how much space we are left with in a "slot"
					var chopLength = 16 - appendStr.Length;

					// now chop off some of the original name to fit it in
					string hackedDriveName;
					if (chopLength < oldDriveName.Length)
					{
						// just take the first n characters
						hackedDriveName = oldDriveName.Substring(0, chopLength);
					}
					else
					{
						// use the whole name
						hackedDriveName = oldDriveName;
					}

					// remove any unnecessary spaces
					hackedDriveName = hackedDriveName.Trim();

					// add new name
					displayName = hackedDriveName + appendStr;
				}
				while ((i < MaxAttempts) && driveNames.Contains(displayName));

				// When the limit is reached the last candidate is dropped even if it was free, so
				// the fallback is an empty name.
				if (i == MaxAttempts)
				{
					Logger.Warn("Failed to generate new drive name so falling back to empty string");
					displayName = string.Empty;
				}
				else
				{
					Logger.Debug($"Generated new drive name '{displayName}' after {i} attempt(s)");
				}
			}
			catch (Exception ex)
			{
				Logger.Warn(ex, "Failed to generate name of new drive");
				displayName = string.Empty;
			}

			return displayName;
		}

		/// <summary>
		/// Generates a new comms address for the given drive.
		/// </summary>
		/// <param name="project">Current project.</param>
		/// <param name="originalDrive">The drive to duplicate.</param>
		private CommsAddress GetNewCommsAddress(IProject project, IDrive originalDrive)
		{
			CommsAddress newAddress;
			try
			{
				// get original comms address
				var oldAddress = originalDrive.ConnectionSettings.Address;
				Logger.Debug($"Generating new comms address based on {oldAddress.DisplayStringNoSlot}");

				// create list of addresses we shouldn't use
				var commsAddresses = this.GetCommsAddresses(project);

				// increment the original address until it is unique
				newAddress = oldAddress.GetNext();

				// GetNext has already been called once, so the counter starts at 1 and no more
				// than 100 candidates are tried in all.
				var i = 1;
				while (commsAddresses.Contains(newAddress) && (i < MaxAttempts))
				{
					newAddress = newAddress.GetNext();
					i++;
				}

				// If GetNext yields null the loop calls it on null and throws, which the catch
				// turns into a null address; this check catches a null that ends the loop.
				if ((i == MaxAttempts) || (newAddress == null))
				{
					Logger.Warn("Failed to generate new comms address so falling back to original comms address");
					newAddress = oldAddress;
				}
				else
				{
					Logger.Debug($"Generated new comms address {newAddress.DisplayStringNoSlot} after {i} attempt(s)");
				}
			}
			catch (Exception ex)
			{
				Logger.Warn(ex, "Failed to generate comms address of new drive");
				newAddress = null;
			}

			return newAddress;
		}

		/// <summary>
		/// Gets the name of all drives in the current project.
		/// </summary>
		/// <param name="project">Current project.</param>
		/// <returns>A list of existing display names in the project.</returns>
		private List<string> GetDriveNames(IProject project)
		{
			var names = new List<string>();
			foreach (var drive in project.Devices)
			{
				// Names are trimmed the same way as the original name, so a match ignores trailing
				// spaces; blank names are left out.
				var displayName = drive.DisplayName.Trim();
				if (string.IsNullOrEmpty(displayName))
				{
					continue;
				}

				names.Add(displayName);
			}

			Logger.Debug($"Found {names.Count} existing drive names");
			return names;
		}

		/// <summary>
		/// Gets all comms addresses in the current project.
		/// </summary>
		/// <param name="project">Current project.</param>
		/// <returns>A list of existing comms addresses in the project.</returns>
		private List<CommsAddress> GetCommsAddresses(IProject project)
		{
			var addresses = new List<CommsAddress>();
			foreach (var device in project.Devices)
			{
				// Only drives carry a comms address; other devices in the project are skipped.
				if (device is not IDrive drive)
				{
					continue;
				}

				if (!addresses.Contains(drive.ConnectionSettings.Address))
				{
					addresses.Add(drive.ConnectionSettings.Address);
				}
			}

			Logger.Debug($"Found {addresses.Count} existing comms addresses");
			return addresses;
		}

		/// <summary>
		/// Copies all drive files from the original to the new drive.
		/// </summary>
		/// <param name="originalDrive">Original drive to duplicate from.</param>
		/// <param name="newDrive">New drive to copy files to.</param>
		/// <param name="originalParameterFile">Parameter file of original drive.</param>
		private void CopyDriveFiles(
			IDrive originalDrive,
			IDrive newDrive,
			IParameterFile originalParameterFile)
		{
			// Only tree items have a folder on disk, so nothing is copied unless both drives are
			// tree items.
			if (originalDrive is not CTItem originalDriveItem ||
				newDrive is not CTItem newDriveItem)
			{
				return;
			}

			Logger.Debug($"Copying drive files from {originalDriveItem.FilePath} to {newDriveItem.FilePath}");
			var files = Directory.GetFiles(originalDriveItem.FilePath, "*", SearchOption.AllDirectories);
			foreach (var f in files)
			{
				// we are going to create a new drive so being sure not to copy the
				// original parameter file over it
				if (f == originalParameterFile.FullPath)
				{
					continue;
				}

				try
				{
					// get relative path of file so that it retains folder structure
					var relativeFilePath = f.Substring(originalDriveItem.FilePath.Length + 1);

					// create backup path from relative path
					var destinationFilePath = Path.Combine(newDriveItem.FilePath, relativeFilePath);

					// create any folders that don't exist
					var destinationFolderPath = Path.GetDirectoryName(destinationFilePath);
					if (string.IsNullOrEmpty(destinationFolderPath))
					{
						Logger.Warn($"Failed to find folder of destination path '{destinationFilePath}'");
						continue;
					}

					if (!Directory.Exists(destinationFolderPath))
					{
						Logger.Trace($"Creating directory '{destinationFolderPath}'");
						Directory.CreateDirectory(destinationFolderPath);
					}

					// copy the file to it's destination
					Logger.Trace($"Copying file '{relativeFilePath}'");
					// File.Copy does not overwrite here, so a file already in the new folder fails
					// and is logged, and copying goes on with the next file.
					File.Copy(f, destinationFilePath);
				}
				catch (Exception ex)
				{
					Logger.Warn(ex, "Failed to copy file '{0}'", f);
				}
			}
		}

		#endregion
	}
}
