using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.Common.Weak;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Identification;
using FenveZa.Parameters;
using FenveZa.Parameters.Raw;
using FenveZa.Parameters.Values;
using FenveZa.PropertyCollection;
using FenveZa.Services.Database.MarvinDeviceData.UI;
using FenveZa.Services.Devices;
using FenveZa.Slots;
using FenveZa.Transfers;
using NLog;
using System.ComponentModel.Composition;
using System.IO;
using Slot = FenveZa.Slots.ISlot;

namespace FenveZa.Services.Database.MarvinDeviceData
{
	/// <summary>
	/// The drive which represents a Marvin device
	/// </summary>
	[Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	internal class Drive : Device, IDrive, IRenamable, ISerializableItem
	{
		/// <summary>
		/// The logger
		/// </summary>
		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		/// <summary>
		///     Gets the default ride through macros.
		/// </summary>
		/// <value>The default ride through macros.</value>
		protected override string[] DefaultRideThroughMacros =>
			new[]
			{
				"KeypadPortSerialAddress",
				"SerialAddress",
				"SerialMode",
				"SerialBaudRate",
				"MinimumCommsTransmitDelay",
				"SilentPeriod"
			};


		/// <summary>
		/// the WeakEventManager
		/// </summary>
		private WeakEventManager WeakEventManager { get; } = new WeakEventManager();

		/// <summary>
		/// Constructor
		/// </summary>
		public Drive()
		{
			// A drive with no separate offline twin acts as its own offline copy, so ParameterFile
			// and the other OfflineDrive lookups fall back to this instance.
			OfflineDrive = this;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public Drive(IDevice device, IDevice parent, int slotNumber)
			: base(device, parent, slotNumber)
		{
			// Same self-reference as the parameterless constructor. Dispose relies on the "!=
			// this" check so it does not recurse into itself.
			OfflineDrive = this;
		}

		/// <summary>
		/// The offline copy of the drive
		/// </summary>
		public IDrive OfflineDrive { get; set; }

		/// <summary>
		/// Refresh the device data.
		/// </summary>
		/// <param name="all">Whether to refresh all device properties.</param>
		public void Refresh(bool all)
		{
			if (all)
			{
				foreach (Slot slot in Slots)
				{
					if (slot.Device != null)
					{
						if (slot.Device is IOption option)
						{
							option.Refresh(false);
						}
					}
				}
			}

			if (ValueProvider is ICommsNodeIdentification ni)
			{
				ni.RequeryIdentity(out CommsNodeIdentification _, null);
			}

			RaisePropertyChanged(nameof(DisplayName));
			RaisePropertyChanged(nameof(SerialNumber));
			RaisePropertyChanged(nameof(FirmwareVersion));
		}

		/// <inheritdoc />
		public override CTItem Parent
		{
			set
			{
				// The handler is detached from the old parent before base.Parent changes, so path
				// events from the old parent no longer move this drive.
				if (Parent != value)
				{
					if (Parent != null)
						Parent.FilePathChanged -= OnParentPathChanged;

					base.Parent = value;

					// Need to get the new parent path
					string newParentDir = DetermineBasePath();

					// Ensure that the FilePath is under the new parent path
					if (FilePath == null || !FilePath.StartsWith(newParentDir, StringComparison.InvariantCultureIgnoreCase))
					{
						string newPath = DriveFolderNameGenerator.GenerateDriveFolderName(DisplayName, newParentDir);

						if (string.IsNullOrEmpty(FilePath))
						{
							// Just use the new location as the new path
							FilePath = newPath;
						}
						else
						{
							// A drive that already has a folder is moved on disk. A drive without
							// one only has its path set.
							InternalMoveLocation(newPath);
						}
					}

					// Watch for any file path changes on the new parent
					if (Parent != null)
						Parent.FilePathChanged += OnParentPathChanged;
				}
			}
		}

        /// <inheritdoc />
        public override void Dispose()
		{
			// Ensure that the OfflineDrive is also disposed
			// Some drives, like from database will not have an offline twin
			if (OfflineDrive != null && OfflineDrive != this)
			{
				// Only a distinct twin is disposed here. When OfflineDrive is this instance,
				// base.Dispose below already covers it.
				OfflineDrive.Dispose();
			}
			OfflineDrive = null;
			base.Dispose();
		}

		/// <summary>
		/// Save the parameters to the value provider
		/// </summary>
		/// <param name="force">A value indicating whether the save should be forced</param>
		/// <returns>A value indicating whether the save was successful</returns>
		public override bool SaveToValueProvider(bool force = true)
		{
			bool success = base.SaveToValueProvider(force);

			// Save the differences file to the file on disk
			if (ParentGuid == CommonGuids.Project)
			{
				SaveDriveToFile();
			}

			return success;
		}

		/// <inheritdoc />
		public override bool Default(IEnum region, DefaultScope scope)
		{
			return Default(region, scope, DefaultOptions.None);
		}

		/// <inheritdoc />
		public bool Default(IEnum region, DefaultScope scope, DefaultOptions options)
		{
			// Store the name then set it back after the default in case the file changes it
			string oldName = _dbDevice.DisplayName;

			bool success;

			// If we're online then we can apply a differences file on top of the existing parameters
			if (ChangeModeOrDefaultWithFile())
			{
				// Save the ride through values before the change so we can re-apply them afterwards
				var rideThroughValues = GetRideThroughValues(false);

				// This blocks until the transfer completes. A false result comes from being
				// offline, from a standard-format file, or from the device reporting the transfer
				// as not OK.
				success = SendDefaultDifferencesFile(Mode, region, rideThroughValues).Result;

				if (success)
				{
					// The ride-through values are reapplied only after a successful transfer,
					// because the device default overwrites them.
					ApplyRideThroughValues(rideThroughValues);
				}
			}
			else
			{
				success = base.Default(region, scope);
			}

			// When the RemoveProperties flag is absent, cached drive properties are cleared.
			// Option properties are cleared only when the scope is All.
			if ((options & DefaultOptions.RemoveProperties) == 0)
			{
				// Remove the cached options
				if (scope == DefaultScope.All)
				{
					foreach (Slot slot in Slots)
					{
						if (slot.Device is IOption op)
							op?.RemoveProperty("*");
					}
				}

				// Remove the cached parameters from the drive level
				RemoveProperty("*");
			}

			// MaintainName restores the name the default may have changed and skips the folder
			// rename.
			if ((options & DefaultOptions.MaintainName) != 0)
			{
				// Set the name so it doesn't get overwritten
				_dbDevice.DisplayName = oldName;
			}
			else
			{
				// Set the new path for the defaulted device
				if (success && ValueProvider is IFileValueProvider && (options & DefaultOptions.NoRenameFolder) == 0)
				{
					// The folder is renamed only for file-backed drives, and only after a
					// successful default, so an online failure leaves the folder as it was.
					RenameDriveFolder(oldName, DisplayName);
				}
			}

			return success;
		}

		/// <inheritdoc />
		public override bool SetMode(IEnum mode, IEnum region, DefaultScope scope)
		{
			// If we're online then we can apply a differences file on top of the existing parameters
			if (ChangeModeOrDefaultWithFile())
			{
				// Save the ride through values before the change so we can re-apply them afterwards
				var rideThroughValues = GetRideThroughValues(false);

				bool success = SendDefaultDifferencesFile(mode, region, rideThroughValues).Result;

				if (success)
				{
					ApplyRideThroughValues(rideThroughValues);
				}

				return success;
			}

			return base.SetMode(mode, region, scope);
		}

		/// <summary>
		/// Can this drive be renamed
		/// </summary>
		public bool CanRename(out string currentName)
		{
			currentName = DisplayName;

			return true;
		}

		/// <summary>
		/// Is this a valid name for this drive
		/// </summary>
		/// <param name="newName"></param>
		public bool IsValidName(string newName, out string errorMessage)
		{
			errorMessage = null;

			return IsValidDriveName(newName);
		}

		/// <inheritdoc />
		public override bool Rename(string newDisplayName)
		{
			// Only rename when we've been associated with the db
			if (_dbDevice != null)
			{
				// The comparison here is case-sensitive, so a case-only change still updates the
				// stored name even though the folder is not renamed.
				if (_dbDevice.DisplayName.Equals(newDisplayName))
					return true;

				if (!IsValidDriveName(newDisplayName))
					return false;

				// Rename the folder if the files are stored locally for now
				RenameDriveFolder(_dbDevice.DisplayName, newDisplayName);

				_dbDevice.DisplayName = newDisplayName;
				Name = newDisplayName;

				// Save the device to the file
				if (ParentGuid == CommonGuids.Project)
				{
					SaveDriveToFile();

					if (OfflineDrive != null && OfflineDrive != this)
					{
						OfflineDrive.DisplayName = newDisplayName;
					}
				}

				RaisePropertyChanged(nameof(DisplayName));
			}

			return true;
		}

		/// <summary>
		/// Deserialises this object.
		/// </summary>
		/// <param name="context">The <see cref="SerializationInfo" /> context.</param>
		/// <param name="path">The source path to deserialise from.</param>
		public void Deserialise(SerializationInfo context, string path)
		{
			// The path given is the file's path; the drive folder is its containing directory.
			FilePath = Path.GetDirectoryName(path);

			if (string.IsNullOrEmpty(Name))
				Name = DisplayName;
			Meta["Name"] = Name;

			IParameterFile f = context.BaseItem as IParameterFile;
			if (f != null)
			{
				foreach (PropertyItem property in f.PropertyCollection)
				{
					SetProperty(property);
				}

				foreach (var slot in f.Slots)
				{
					// Find the option for this slot
					if (Slot(slot.SlotNumber)?.Device is IOption opt)
					{
						foreach (PropertyItem property in slot.PropertyCollection)
						{
							opt.SetProperty(property);
						}
					}
				}
			}

			foreach (ISerializableItem child in _childItems.OfType<ISerializableItem>())
				child.Deserialise(context, path);
		}

		/// <summary>
		/// Serialises this object.
		/// </summary>
		/// <param name="context">The <see cref="SerializationInfo" /> context.</param>
		/// <param name="path">The path to serialise the object.</param>
		public void Serialise(SerializationInfo context, string path)
		{
			// Only move the location when the drive is not already under the path
			if (!FilePath.StartsWith(path, StringComparison.InvariantCultureIgnoreCase))
				FilePath = DriveFolderNameGenerator.GenerateDriveFolderName(DisplayName, path);

			SaveDriveToFile();

			// Recurse downwards
			foreach (ISerializableItem child in _childItems.OfType<ISerializableItem>())
				child.Serialise(context, FilePath);
		}

		/// <summary>
		/// Save the drive to file
		/// </summary>
		internal ParameterFileStatus SaveDriveToFile()
		{
			if (string.IsNullOrEmpty(FilePath))
			{
				// Generate an appropriate destination path
				FilePath = DriveFolderNameGenerator.GenerateDriveFolderName(DisplayName, DetermineBasePath());

				try
				{
					Directory.CreateDirectory(FilePath);
				}
				catch (UnauthorizedAccessException)
				{
					return ParameterFileStatus.GlobalCacheAccessDenied;
				}
				catch (Exception)
				{
					return ParameterFileStatus.OtherSaveError;
				}
			}

			var pf = ParameterFile;

			// Clear any / all existing properties
			// Can't remove while enumerating
			foreach (string currentValue in pf.PropertyCollection.Select(p => p.Name).ToList())
			{
				pf.RemoveProperty(currentValue);
			}

			// Add all properties from the new device
			foreach (PropertyItem property in PropertyCollection)
			{
				pf.SetProperty(property);
			}

			// Clear all existing slot properties
			foreach (Slot slot in Slots)
			{
				if (slot.Device is IOption op)
				{
					var fileSlot = pf.Slot(slot.Number);
					// A file slot is rewritten only when it holds the same option type, ignoring
					// version. Otherwise the file slot's stored values are left untouched.
					if (fileSlot != null && fileSlot.Classifier.EqualsIgnoreVersion(op.Classifier))
					{
						// Can't remove while enumerating
						foreach (string currentValue in fileSlot.PropertyCollection.Select(p => p.Name).ToList())
						{
							fileSlot.RemoveProperty(currentValue);
						}

						// Add all slot properties
						foreach (PropertyItem property in op.PropertyCollection)
						{
							fileSlot.SetProperty(property);
						}
					}
				}
			}

			pf.Language = Language;
			pf.CommsAddress = Settings.Address;
			pf.CommsBaudRate = Settings.BaudRate;
			pf.SerialNumber = SerialNumber;
			pf.DisplayName = DisplayName;

			// The drive is always saved as drive.ctdrive inside its own folder.
			string path = System.IO.Path.Combine(FilePath, "drive.ctdrive");

			Log.Info("Saving drive to {0}", path);

			return pf.SaveAs(path);
		}

		/// <summary>
		/// Rename the drive folder
		/// </summary>
		/// <param name="oldDisplayName">The old display name</param>
		/// <param name="newDisplayName">The new display name</param>
		private void RenameDriveFolder(string oldDisplayName, string newDisplayName)
		{
			if (_dbDevice != null)
			{
				// Is there a drive file? If not then we don't need to rename the folders
				//Could be lots of drives, no need to check them all
				if (string.IsNullOrEmpty(FilePath))
					return;

				if (oldDisplayName == null)
					oldDisplayName = _dbDevice.DisplayName;
				// A change only in case does not rename the folder, since the generated folder
				// name would be the same on a case-insensitive file system.
				if (oldDisplayName.Equals(newDisplayName, StringComparison.InvariantCultureIgnoreCase))
					return;

				string oldPath = FilePath;
				string parentPath = Directory.GetParent(FilePath).FullName;

				// Do nothing when the path is empty because everything will be handled on save/serialise
				if (!Directory.Exists(oldPath))
					return;

				string newPath = DriveFolderNameGenerator.GenerateDriveFolderName(newDisplayName, parentPath);

				// Only delete the folder if the other folder was successfully created
				if (!InternalMoveLocation(newPath))
					return;

				try
				{
					if (Directory.Exists(oldPath))
						Directory.Delete(oldPath, true);
				}
				catch (Exception e)
				{
					Log.Error(e, $"{nameof(Rename)}() - Failed to delete path");
				}
			}
		}

		/// <summary>
		/// Validate the name of a drive (it must only contain printable ASCII characters)
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		private bool IsValidDriveName(string name)
		{
			for (int i = 0; i < name.Length; i++)
			{
				// Only characters 0x20 to 0x7E are accepted. An empty name passes because the loop
				// never runs.
				if (name[i] < 0x20 || name[i] > 0x7e)
					return false;
			}

			return true;
		}

		/// <summary>
		/// Generate a new temporary path
		/// </summary>
		/// <param name="create">Whether to create the directory</param>
		protected string GenerateTemporaryPath(bool create)
		{
			string tempPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Connect-" + System.IO.Path.GetRandomFileName());
			if (create)
				Directory.CreateDirectory(tempPath);
			return tempPath;
		}

		/// <summary>
		/// Determines the base directory for the drive folder.
		/// </summary>
		/// <returns></returns>
		protected string DetermineBasePath()
		{
			if (Parent == null)
			{
				// Without a parent, each call creates a new random folder under the system temp
				// path. Two calls therefore give two different folders.
				return GenerateTemporaryPath(true);
			}
			else
			{
				// Parent devices are stored in a 'devices' folder
				return System.IO.Path.Combine(Parent.FilePath, "devices");
			}
		}

		/// <summary>
		/// Move the device folder
		/// </summary>
		/// <param name="newPath">The new path.</param>
		/// <returns>true, if successful</returns>
		private bool InternalMoveLocation(string newPath)
		{
			bool success = true;
			bool isParentChanging = false;

			string oldPath = FilePath;

			// Null move?
			if (oldPath.Equals(newPath, StringComparison.InvariantCultureIgnoreCase))
				return true;

			if (Parent != null)
			{
				// The path of the current parent
				string oldParent = Directory.GetParent(oldPath).FullName;
				// The new parent path
				string newParent = Directory.GetParent(newPath).FullName;

				// If this is a new direct parent then the device folders should be
				// copied into the new parents directory
				if (oldParent != newParent)
				{
					isParentChanging = true;
				}
			}

			Log.Debug("InternalMoveLocation from {0} to {1}", oldPath, newPath);
			var e = new FilePathChangingEventArgs(oldPath, newPath);

			// Raise the FilePathChanging event
			OnFilePathChanging(e);

			// A handler of FilePathChanging can veto the move. In that case FilePath stays
			// unchanged and false is returned.
			if (e.Cancel)
			{
				Log.Debug("InternalMoveLocation was cancelled");
				return false;
			}

			// Can't exist in two places
			try
			{
				if (isParentChanging)
				{
					// Must copy the files and subfolders
					DirectoryInfo source = new DirectoryInfo(oldPath);
					DirectoryInfo target = new DirectoryInfo(newPath);

					CopyAll(source, target);
				}
				else
				{
					Directory.Move(oldPath, newPath);
				}

				// FilePath is updated only after the copy or move succeeded.
				FilePath = newPath;
			}
			catch (Exception ex)
			{
				Log.Debug("InternalMoveLocation failed. Exception: {0}", ex.Message);
				success = false;
			}

			return success;
		}

		/// <summary>
		/// Copyall of files and subfolders from source to target
		/// </summary>
		/// <param name="source"></param>
		/// <param name="target"></param>
		protected void CopyAll(DirectoryInfo source, DirectoryInfo target)
		{
			if (!Directory.Exists(target.FullName))
				Directory.CreateDirectory(target.FullName);

			// Copy each file into it's new directory.
			foreach (FileInfo fi in source.GetFiles())
			{
				Console.WriteLine(@"Copying {0}\{1}", target.FullName, fi.Name);
				fi.CopyTo(System.IO.Path.Combine(target.ToString(), fi.Name), true);
			}

			// Copy each subdirectory using recursion.
			foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
			{
				DirectoryInfo nextTargetSubDir = target.CreateSubdirectory(diSourceSubDir.Name);
				CopyAll(diSourceSubDir, nextTargetSubDir);
			}
		}

		/// <summary>
		/// Called when the parent's path changes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		protected void OnParentPathChanged(object sender, FilePathChangedEventArgs args)
		{
			Log.Debug("Parent of device has changed location from {0} to {1}.", args.OldPath, args.NewPath);

			// Must move the device location
			string newPath = FilePath.Replace(args.OldPath, args.NewPath);

			// If the parent copies the files over then we expect newPath to exist
			if (!Directory.Exists(newPath))
			{
				Log.Error("Parent path has changed but parent has failed to copy device files.");
				// If the parent did not copy this folder, the drive moves its own folder to the
				// new path instead.
				InternalMoveLocation(newPath);
				return;
			}

			FilePath = newPath;
		}

		/// <inheritdoc />
		public IDrive Clone(bool shareValueProvider)
		{
			Log.Info("Creating drive clone. Shared ValueProvider={0}", shareValueProvider);
			IDrive drive = null;

			// If this is a parameter file then just wrap
			var fileValueProvider = ValueProvider as IParameterFile;
			if (fileValueProvider != null)
			{
				if (ParameterFile != null)
				{
					// Save to file so the filepath is updated
					SaveDriveToFile();
				}
				else
				{
					// Save only the file itself
					fileValueProvider.Save();
				}

				// ToDictionary throws if two options report the same slot number.
				var optionOverrides = Slots
					.Select(slot => slot.Device)
					.OfType<IOption>()
					.ToDictionary(option => option.SlotNumber, option => option.Guid);

				// The clone keeps this drive's ObjectGuid and per-slot option Guids, so it
				// identifies as the same drive and options.
				drive = new Drive { ObjectGuid = ObjectGuid, OptionGuidOverrides = optionOverrides };

				if (!shareValueProvider)
				{
					// Make a new file based on the existing file
					ParameterFile pf = new ParameterFile { };
					// A separate copy is loaded from the saved file, so edits to the clone do not
					// reach this drive's file.
					pf.Load(fileValueProvider.FullPath);

					// Set the value provider for the new file
					// Caller will have to make sure its the same Guid
					drive.OpenValueProvider(pf);

					Log.Debug("Created clone parameter file.");
				}
				else
				{
					// Open the value provider the same as this one
					drive.OpenValueProvider(ValueProvider);
				}
			}
			else
			{
				// If this is comms value provider (i.e. a connection) then we create a new connection
				var commsValueProvider = ValueProvider as ICommsValueProvider;

				drive = new Drive();

				if (!shareValueProvider)
				{
					var connection = commsValueProvider as IConnection;

					var connectionManager = IoC.GetInstance<IConnectionManager>();

					if (connectionManager != null && connection != null)
					{
						Log.Debug("Created new connection.");

						// The new connection starts in the same connected or disconnected state as
						// the current one.
						var newConnection = connectionManager.GetConnection(
							connection.Settings,
							connection.Status == ConnectionStatus.Connected ? InitialConnectionState.Connected : InitialConnectionState.Disconnected);

						drive.OpenValueProvider(newConnection);
					}
					else
					{
						Log.Error("Cannot create new comms value provider - either existing VP is not a IConnection or a ConnectionManager isn't available.");
					}
				}
				else
				{
					// Open the value provider the same as this one
					drive.OpenValueProvider(ValueProvider);
				}
			}

			Log.Info("Created drive clone");
			return drive;
		}

		/// <inheritdoc />
		public IParameterFile ParameterFile
		{
			get
			{
				// The getter throws instead of returning null for drives that have no parameter file.
				// If there is no parameter file then there's nothing to save to, so we won't bother
				return FileValueProvider ?? throw new Exception("The drive has no file value provider");
			}
		}

		/// <summary>
		/// The offline twin's file takes priority over this drive's own provider; null when neither is a
		/// parameter file.
		/// </summary>
		private IParameterFile FileValueProvider => OfflineDrive?.ValueProvider as IParameterFile ?? ValueProvider as IParameterFile;

		/// <inheritdoc />
		public override string DisplayNameWithAddress
		{
			get
			{
				var name = !string.IsNullOrEmpty(DisplayName) ? DisplayName : Classifier?.DeviceName ?? "";
				if (ConnectionSettings?.Address != null)
				{
					name += " (" + ConnectionSettings.Address.DisplayStringNoSlot + ")";
				}
				return name;
			}
		}

		/// <inheritdoc />
		public ConnectionSettings ConnectionSettings
		{
			get => Settings;
			set => SetConnectionSettings(value);
		}

		/// <inheritdoc />
		public void ResetModifiedByUserAll()
		{
			ResetModifiedByUser();
			foreach (ISlot option in Slots)
			{
				option.Device?.ResetModifiedByUser();
			}
		}

        /// <inheritdoc />
        public void SetConnectionSettings(ConnectionSettings settings, bool propogateToSlots = true)
		{
			Settings.Copy(settings);

			// Propogate settings to slots
			if (propogateToSlots)
			{
				foreach (Slot slot in Slots)
				{
					if (slot.Device is IOption option)
					{
						// Each option gets the drive's settings with the address narrowed to its
						// own slot number.
						option.ConnectionSettings = new ConnectionSettings(settings, new CommsAddress(settings.Address, slot.Number));
					}
				}
			}

			// Ensure that the parameter file is kept in sync
			var pf = FileValueProvider;
			if (pf != null)
			{
				pf.CommsAddress = Settings.Address;
				pf.CommsBaudRate = Settings.BaudRate;
			}
		}

		/// <inheritdoc />
		public override ITransferJob GetTransferJob(TransferDirection direction)
		{
			var factory = IoC.TryGetInstance<IAdvancedTransferJobFactory>();
			if (factory != null)
			{
				return factory.CreateTransferJob(this, direction);
			}
			else
			{
				Log.Warn("Failed to create transfer job because advanced transfer factory could not be found");
				return null;
			}
		}

		/// <inheritdoc />
		public IOption SetOption(int slotNumber, int optionId)
		{
			// The device must be offline and not slot 0
			if (IsOnline || slotNumber <= 0)
				return null;

			var slot = Slot(slotNumber);

			// The slot must exist
			if (slot == null)
				return null;

			// An option id of 0 means clearing the slot.
			if (optionId == 0)
			{
				return SetOption(slotNumber, null);
			}

			var options = IoC.GetInstance<IDeviceManager>().GetAvailableSlotOptions(slot, true);

			// Find the option with the selected option id
			var classifier = options.FirstOrDefault(c => c.Product.Value == optionId);
			if (classifier == null)
			{
				return null;
			}

			return SetOption(slotNumber, classifier);
		}

		/// <inheritdoc />
		public IOption SetOption(int slotNumber, IClassifier optionClassifier)
		{
			// The device must be offline and not slot 0
			if (IsOnline || slotNumber <= 0)
				return null;

			var slot = Slot(slotNumber);
			if (slot == null)
				return null;

			if (optionClassifier == null)
			{
				if (slot.Device != null)
				{
					// Only set to null if the option is not necessary
					if (!slot.Required.Any())
					{
						slot.Device = null;
						(ValueProvider as IParameterFile)?.RemoveOption(slotNumber);
					}
				}
			}
			else
			{
				// No need to change if its set to the same
				if (slot.Device is IDeviceConfiguration current && current.Classifier?.Equals(optionClassifier) == true)
				{
					return slot.Device as IOption;
				}

				// The classifier must be listed as available and not prohibited; otherwise null is
				// returned.
				if (slot.Available.Contains(optionClassifier) && !slot.Prohibited.Contains(optionClassifier))
				{
					var newDevice = GetDeviceProvider().GetDevice(optionClassifier);

					// Only assign if we got a device
					if (newDevice != null)
					{
						// Ensure that the RTP is up-to-date
						(ValueProvider as IParameterFile)?.AddOption(slotNumber, optionClassifier);
						slot.Device = newDevice;

						// Ensure that the defaults are set
						newDevice.Default(newDevice.Region, DefaultScope.All);
					}
					// return the option even when its null - the calling method will check whether its set
					return slot.Device as IOption;
				}
			}

			return null;
		}

		/// <inheritdoc />
		public event EventHandler<SlotChangedEventArgs> SlotChanged
		{
			// Handlers are held weakly, so subscribing does not keep the subscriber alive.
			add { WeakEventManager.AddEventHandler(value, nameof(SlotChanged)); }
			remove { WeakEventManager.RemoveEventHandler(value, nameof(SlotChanged)); }
		}

		internal void RaiseOptionChanged(int number, IOption oldOption, IOption newOption)
		{
			WeakEventManager.HandleEvent(nameof(SlotChanged), this, new SlotChangedEventArgs(number, oldOption, newOption));
		}

		#region Differences file for hot parameter changes

		private bool ChangeModeOrDefaultWithFile()
		{
			// The differences-file path is used only when online with an RTU address. Every other
			// case uses the base default or mode change.
			return (IsOnline && (Settings?.Address?.IsRTUAddress == true));
		}

		/// <summary>
		/// Send a differences file to the drive using parameters which are cached then defaulted using the specified mode and region
		/// </summary>
		/// <param name="mode"></param>
		/// <param name="region"></param>
		/// <param name="cache"></param>
		/// <returns>false if the file couldn't be sent; otherwise the result of default</returns>
		private Task<bool> SendDefaultDifferencesFile(IEnum mode, IEnum region, IEnumerable<(int slotNumber, int parameterId, int objectId, PValue value)> cache)
		{
			if (!IsOnline)
			{
				return Task.FromResult(false);
			}

			// Create a RawParameterFile with the requested values to use default difference format for
			var file = CreateDefaultFile(mode, region, cache);
			// Only the differences format can be written to /par/diff. A standard-format file is
			// rejected, not sent.
			if (file == null || file.FileType == RawParameterFileType.Normal)
			{
				// Only do this for diff file format
				return Task.FromResult(false);
			}

			return Task.Run(() =>
			{
				TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

				var connection = ValueProvider as IConnection;

				if (connection != null)
				{
					byte[] buffer = file.ToArray(false);

					// Subscribe to transfer complete so we know when the write has finished
					EventHandler<TransferCompleteEventArgs> onTransferComplete = null;
					onTransferComplete = (sender, e) =>
					{
						// Unsubscribe before completing so the handler runs once. A second
						// transfer-complete event would otherwise call SetResult again and throw.
						connection.FileOperations.FileTransferComplete -= onTransferComplete;
						tcs.SetResult(e.Ok);
					};
					connection.FileOperations.FileTransferComplete += onTransferComplete;

					// Write "/par/diff" which causes the device to perform a default with mode with this file
					// The default will overwrite values
					if (!connection.FileOperations.WriteFileBytes(buffer, buffer.Length, @"/par/diff", new FileReadWriteOptions { Timeout = 2000 }))
					{
						connection.FileOperations.FileTransferComplete -= onTransferComplete;
						tcs.TrySetResult(false);
					}
				}
				else
				{
					tcs.SetResult(false);
				}

				return tcs.Task;
			});
		}

		/// <summary>
		/// Create a RawParameterFile based on the mode, region and cached values supplied
		/// </summary>
		/// <param name="mode"></param>
		/// <param name="region"></param>
		/// <param name="cache"></param>
		/// <returns></returns>
		private RawParameterFile CreateDefaultFile(IEnum mode, IEnum region, IEnumerable<(int slotNumber, int parameterId, int objectId, PValue value)> cache)
		{
			ParameterFile pf = new ParameterFile
			{
				Classifier = Classifier,
				Model = Model,
				FileType = FenveZa.Parameters.ParameterFileType.Drive,
				Mode = mode as IMode,
				Region = region as IRegion
			};

			foreach ((int slotNumber, int parameterId, int objectId, PValue value) in cache)
			{
				// Only cached entries whose slot number equals this device's own SlotNumber go
				// into the file. Entries for other slots are dropped.
				if (SlotNumber == slotNumber)
				{
					pf.AddParameter(parameterId, objectId, value);
				}
			}

			return RawParameterFile.CreateFromParameterFile(pf);
		}

		#endregion
	}
}
