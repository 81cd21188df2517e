using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Media;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common;
using FenveZa.Common.Devices;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.JetBrains.Annotations;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices.Database;
using FenveZa.Services.Devices.Parameters;
using FenveZa.Services.Files.Filestore;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using FenveZa.Virgo.ProjectActivity.Slots.Management;
using LogManager = NLog.LogManager;
using Logger = NLog.Logger;

namespace FenveZa.Connect.Extensions.Impl
{
	/// <summary>
	/// Core implementation logic for <see cref="IConnectDevice"/>, which encapsulates a device.
	/// Used by both <see cref="ConnectDrive"/> and <see cref="ConnectOption"/>.
	/// </summary>
	public sealed class ConnectDeviceImpl : IConnectDevice
	{
		#region Private fields

		private const string LoadValuesCommandName = "Project.Drives.LoadFileValuesIntoProjectDrive";
		private const string DownloadFileCommandName = "TransferFileToPhysicalDriveCommand";

		private static readonly Logger Log = LogManager.GetCurrentClassLogger();

		private IDevice _device;
		private IFileTransfer _fileTransfer;
		private ConnectionState _connectionState;
		private readonly IDeviceDatabase _deviceDatabase;
		private readonly IDictionary<int, IConnectDeviceSlot> _slots = new Dictionary<int, IConnectDeviceSlot>();

		#endregion

		#region Constructor

		public ConnectDeviceImpl(IDevice device, IConnectDevice parent = null)
		{
			_device = device;
			ParentDrive = parent;
			_deviceDatabase = IoC.TryGetInstance<IDeviceDatabase>();

			if (device is IConnectionSettingsProvider connectionSettingsProvider)
			{
				// ConnectionSettings stays null for devices that do not provide connection
				// settings.
				ConnectionSettings = new ConnectionSettings(connectionSettingsProvider);

				if (connectionSettingsProvider.Settings != null)
				{
					// Settings changes are re-raised with this proxy as the sender.
					connectionSettingsProvider.Settings.ConnectionSettingsChanged += OnConnectionSettingsChanged;
				}
			}

			device.ConfigurationStateChanged += DeviceOnConfigurationStateChanged;
			device.OnlineStateChanged += DeviceOnOnlineStateChanged;
			device.PropertyChanged += DevicePropertyChanged;

			if (device is IDrive drive)
			{
				drive.SlotChanged += OnSlotChanged;
			}

			// Only slots the inspector reports as visible get a proxy. Hidden slot numbers are
			// missing from Slots, so Option returns null for them.
			var slotInspector = IoC.GetInstance<ISlotInspector>();

			// build slots collection
			foreach (var slot in device.Slots)
			{	
				if (!slotInspector.IsSlotVisible(device, slot))
				{
					continue;
				}

				var s = new ConnectSlotImpl(this, slot);
				// Dictionary.Add throws on a duplicate key, so each slot number must appear only
				// once in device.Slots.
				_slots.Add(slot.Number, s);
			}

			// Runs after the event subscriptions and reads _device directly, so the constructor
			// needs a non-null device. A null device already throws at the subscription above.
			RefreshConnectionState();

			Log.Debug("Constructed new Connect SDK Device proxy for {0}.", device.Classifier);
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// Gets a <see cref="ConnectDeviceImpl"/>. Always populated with the underlying device 
		/// to enable calling of Copy Dialogs. For an option, this will be the parent required
		/// device to enable the Copy Dialog to populate all possible properties.
		/// </summary>
		public static ConnectDeviceImpl Create(IDevice device)
		{
			if (device is IOption option)
			{
				// An option is reached through a new proxy for its parent drive, so the returned
				// option sits in that drive's slot collection. The option's slot must have been
				// visible to ISlotInspector, or the dictionary lookup throws.
				var drive = new ConnectDeviceImpl(option.ParentDrive);

				// drill down to create the option rather than use the option passed here
				// This is so we can get to the copy dialog from either the drive or option
				// when using top level ConnectOption instance.
				return drive.Slots[option.SlotNumber]?.Device as ConnectDeviceImpl;
			}

			return new ConnectDeviceImpl(device);
		}

		#endregion

		#region IConnectElement Properties

		/// <summary>
		/// Guid.Empty when the device is not a CTItem or has been released.
		/// </summary>
		public Guid Guid => (_device as CTItem)?.ObjectGuid ?? Guid.Empty;

		public ImageSource Image =>
			// only drive images supported
			_deviceDatabase?.GetImage(_device, DeviceImageType.Render);

		#endregion

		#region IConnectDevice Properties

		public IDevice UnderlyingDevice => _device;
		/// <summary>
		/// -1 once the device has been released.
		/// </summary>
		public int SlotNumber => _device?.SlotNumber ?? -1;

		public IConnectionSettings ConnectionSettings { get; private set; }

		public IDictionary<int, IConnectDeviceSlot> Slots => _slots;

		public string Name
		{
			get
			{
				AssertIfInvalidDevice();

				// null indicates deleted drive.
				return _device?.DisplayName;
			}

			set
			{
				AssertIfInvalidDevice();

				if (_device != null)
				{
					_device.DisplayName = value;
				}
			}
		}

		public IEnumerable<IMode> Modes
		{
			get
			{
				// null indicates deleted drive.
				return _device?.Modes;
			}
		}

		public IEnumerable<IRegion> Regions
		{
			get
			{
				// null indicates deleted drive.
				return _device?.Regions;
			}
		}

		public IConnectDevice SetOption(int slot, int id)
		{
			// Slot numbers below 1 never reach the drive and return null.
			if (slot > 0)
			{
				if (_device is IDrive d)
				{
					// Parameters of the option currently in the slot are captured before SetOption
					// replaces it. They are then copied to the new option by menu and parameter
					// number. If the slot was empty this is null and nothing is copied.
					var copyParams = CloneDeviceParameters(d, slot);
					var o = d.SetOption(slot, id);
					if (o != null)
					{
						if (copyParams != null)
						{
							ApplyCopyParameters(copyParams, o);
						}
						// Returns the slot's proxy rather than the raw option, so callers get an
						// IConnectDevice. The slot must be in _slots.
						return _slots[slot].Device;
					}
				}
			}

			return null; // failure
		}

		public IConnectDevice SetOption(int slot, IClassifier optionClassifier)
		{
			if (slot > 0)
			{
				if (_device is IDrive d)
				{
					var copyParams = CloneDeviceParameters(d, slot);
					var o = d.SetOption(slot, optionClassifier);
					if (o != null)
					{
						if (copyParams != null)
						{
							ApplyCopyParameters(copyParams, o);
						}
						return _slots[slot].Device;
					}
				}
			}

			return null; // failure
		}

		#endregion

		#region IConnectDevice Properties

		public IConnectDevice ParentDrive { get; internal set; } // mutable, so can be nulled when a consumer disposes a parent drive

		public IClassifier Classifier => (_device as IDeviceConfiguration)?.Classifier;

		/// <summary>
		/// -1 is not a defined DeviceType. It marks a released device or one that has no
		/// configuration.
		/// </summary>
		public DeviceType Type => (_device as IDeviceConfiguration)?.Type ?? (DeviceType)(-1);

		public IDeviceConfiguration Configuration => _device;

		/// <summary>
		/// A released device reports ConfigurationErrors rather than null.
		/// </summary>
		public ConfigurationState ConfigurationState => (_device as IDeviceConfiguration)?.ConfigurationState ?? ConfigurationState.ConfigurationErrors;

		public bool IsOnline => _device?.OnlineState == OnlineState.Online;

		public IMode Mode
		{
			get
			{
				AssertIfInvalidDevice();

				return (_device as IDeviceConfiguration)?.Mode;
			}
			set
			{
				AssertIfInvalidDevice();

				if (_device != null)
				{
					_device.Mode = value;
				}
			}
		}

		public IRegion Region
		{
			get
			{
				AssertIfInvalidDevice();

				return (_device as IDeviceConfiguration)?.Region;
			}
			set
			{
				AssertIfInvalidDevice();

				if (_device != null)
				{
					_device.Region = value;
				}
			}
		}

		public IModel Model
		{
			get
			{
				AssertIfInvalidDevice();

				return (_device as IDeviceConfiguration)?.Model;
			}
			set
			{
				AssertIfInvalidDevice();

				if (_device != null)
				{
					_device.Model = value;
				}
			}
		}

		public IEnum Language
		{
			get
			{
				AssertIfInvalidDevice();

				return (_device as IDeviceConfiguration)?.Language;
			}

			set
			{
				AssertIfInvalidDevice();

				if (_device != null)
				{
					_device.Language = value;
				}
			}
		}

		public IVersion Version
		{
			get
			{
				AssertIfInvalidDevice();

				return (_device as IDeviceConfiguration)?.Version;
			}

			set
			{
				AssertIfInvalidDevice();

				if (_device != null)
				{
					_device.Version = value;
				}
			}
		}

		/// <summary>
		/// PropertyChanged is raised only when the state actually changes, so repeated refreshes
		/// that land on the same state stay silent.
		/// </summary>
		public ConnectionState ConnectionState { get => _connectionState;
			set
			{
				if (value == _connectionState)
				{
					return;
				}

				_connectionState = value;
				OnPropertyChanged("ConnectionState");
				ConnectionStateChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		#endregion

		#region Parameter Methods

		public IParameter Parameter(int menuNumber, int parameterNumber)
		{
			AssertIfInvalidDevice();

			return _device?.Parameter(menuNumber, parameterNumber);
		}

		public IParameter Parameter(string parameterName)
		{
			AssertIfInvalidDevice();

			return _device?.Parameter(parameterName);
		}

		public IEnumerable<IParameter> ParameterSearch(string searchString)
		{
			AssertIfInvalidDevice();

			return _device?.ParameterSearch(searchString);
		}

		IParameter IDeviceParameterAccessor.this[int menuNumber, int parameterNumber]
		{
			get
			{
				AssertIfInvalidDevice();

				return _device?[menuNumber, parameterNumber];
			}
		}

		public IEnumerable<IParameter> Parameters
		{
			get
			{
				AssertIfInvalidDevice();

				// null indicates deleted drive.
				return _device?.Parameters;
			}
		}

		#endregion

		#region Menu Methods

		public IMenu Menu(int menuNumber)
		{
			AssertIfInvalidDevice();

			return _device?.Menu(menuNumber);
		}

		public IMenu Menu(string menuName)
		{
			AssertIfInvalidDevice();

			return _device?.Menu(menuName);
		}

		public IEnumerable<int> MenuNumbers
		{
			get
			{
				AssertIfInvalidDevice();

				return _device?.MenuNumbers;
			}
		}

		IMenu IMenuAccessor.this[int menuNumber]
		{
			get
			{
				AssertIfInvalidDevice();

				return _device?[menuNumber];
			}
		}

		public IEnumerable<string> MenuNames
		{
			get
			{
				AssertIfInvalidDevice();

				return _device?.MenuNames;
			}
		}

		IMenu IMenuAccessor.this[string menuName]
		{
			get
			{
				AssertIfInvalidDevice();

				return _device?[menuName];
			}
		}

		public IEnumerable<IMenu> Menus
		{
			get
			{
				AssertIfInvalidDevice();

				return _device?.Menus;
			}
		}

		#endregion

		#region Value Methods

		public PValue ReadParameter(int menu, int parameter)
		{
			AssertIfInvalidDevice();

			// Menu and parameter numbers with no IParameter fall back to the device's
			// ValueProvider. The result is PValue.Unknown when neither exists.
			var param = Parameter(menu, parameter);
			if (param != null)
			{
				return param.GetValue();
			}

			var valueProvider = _device?.ValueProvider;
			if (valueProvider != null)
			{
				return valueProvider.GetValue(menu, parameter);
			}

			return PValue.Unknown;
		}

		public PValue ReadParameter(string name)
		{
			AssertIfInvalidDevice();

			// Lookup by name has no ValueProvider fallback. An unknown name gives PValue.Unknown.
			return Parameter(name)?.GetValue() ?? PValue.Unknown;
		}

		public ValueStatus WriteParameter(int menu, int parameter, PValue value)
		{
			AssertIfInvalidDevice();

			var param = Parameter(menu, parameter);
			if (param != null)
			{
				return param.SetValue(value);
			}

			var valueProvider = _device.ValueProvider;
			if (valueProvider != null)
			{
				return valueProvider.SetValue(menu, parameter, value);
			}

			return ValueStatus.Failed;
		}

		public ValueStatus WriteParameter(string name, PValue value)
		{
			var param = Parameter(name);

			return param?.SetValue(value) ?? ValueStatus.Failed;
		}

		#endregion

		#region Special Directories

		public string GetDirectoryPath(SpecialDirectory directory)
		{
			switch (directory)
			{
				case SpecialDirectory.DeviceDirectory:
					{
						// Returns "" rather than null for a non-drive or released device, and
						// likewise for each case below.
						return (_device as IDrive)?.DirectoryName ?? "";
					}

				case SpecialDirectory.ProjectDirectory:
					{
						return (((_device as CTItem)?.Parent as IProject))?.WorkingDirectory ?? "";
					}

				case SpecialDirectory.ParameterFiileDirectory:
					{
						return GetFileStorePath(FileStoreIdentifiers.ParameterFileStore);
					}

				case SpecialDirectory.MacroFileDirectory:
					{
						return GetFileStorePath(FileStoreIdentifiers.MacroFileStore);
					}

				case SpecialDirectory.DriveCustomListDirectory:
					{
						return GetFileStorePath(FileStoreIdentifiers.DriveCustomListFileStore);
					}
			}

			return "";
		}

		#endregion

		#region Drive Configuration Wrappers

		public bool SetMode(IEnum mode, IEnum region, DefaultScope scope)
		{
			AssertIfInvalidDevice();

			return _device?.SetMode(mode, region, scope) ?? false;
		}

		public string GetDiagnosticsIdentifier() => _device?.GetDiagnosticsIdentifier();

		public IConnectDevice Option(int slotNumber)
		{
			AssertIfInvalidDevice();

			return _slots.TryGetValue(slotNumber, out var slot) ? slot.Device : null;
		}

		#endregion

		#region Parameter Block Updates

		public ValueStatusList SetValues(IDictionary<IParameter, PValue> parametersAndValues)
		{
			AssertIfInvalidDevice();

			return _device?.SetValues(parametersAndValues);
		}

		public bool RequestValues(IEnumerable<IParameter> parameters)
		{
			AssertIfInvalidDevice();

			return _device?.RequestValues(parameters) ?? false;
		}

		#endregion

		#region Virgo Specific Device Member Wrappers

		public bool Reset()
		{
			AssertIfInvalidDevice();

			return _device?.Reset() ?? false;
		}

		public bool ResetOptions()
		{
			AssertIfInvalidDevice();

			return _device?.ResetOptions() ?? false;
		}

		public ParameterFileStatus SaveParametersToFile(string fileName, bool includeOptions = true, bool differenceFromDefaultOnly = false)
		{
			AssertIfInvalidDevice();

			// if drive is online, use CopyService - ProjectDriveCopyService
			if (_device?.OnlineState == OnlineState.Online)
			{
				// When online, the command first fills an empty file from the physical drive. When
				// offline, the file is built from the project device instead.
				var pf = new ParameterFile();

				var cloneCommand = GetCommand("TransferPhysicalDriveToFileCommand");
				cloneCommand.Execute(cloneCommand.CreateExecutionContext(this, new KeyValuePair<IDevice, IParameterFile>(_device, pf)));

				// If we do only have the destination directory (folder), we don't want to pass the destination directory as Save As's destination file name.
				// In Save As method of ParameterFile, the file may have invalid characteristics or is an empty string or a Directory Path.
				if (string.IsNullOrEmpty(fileName) || Directory.Exists(fileName))
				{
					return ParameterFilePicker.SaveAs(pf, fileName);
				}
				else
				{
					return pf.SaveAs(fileName);
				}
			}

			// else create new parameter file from drive
			var offlinePf = new ParameterFile(_device);

			// If we do only have the destination directory (folder), we don't want to pass the destination directory as Save As's destination file name.
			// In Save As method of ParameterFile, the file may have invalid characteristics or is an empty string or a Directory Path.
			if (string.IsNullOrEmpty(fileName) || Directory.Exists(fileName))
			{
				return ParameterFilePicker.SaveAs(offlinePf, fileName);
			}
			else
			{
				return offlinePf.SaveAs(fileName);
			}
		}

		/// <summary>
		/// Sets drive parameters with values from a file. Also updates option parameters and values, if a) the drive is offline and b) the file supports this (Well Drive file support only)
		/// </summary>
		[Obsolete]
		public bool LoadParametersFromFile(string fileName, bool includeOptions = true)
		{
			IParameterFile f;

			// Just a directory path,
			// Use ParameterFilePicker to obtain a valid Parameter file for transfer.
			if (string.IsNullOrEmpty(fileName) || Directory.Exists(fileName))
			{
				f = ParameterFilePicker.Open(fileName);
				if (f == null)
				{
					return false;
				}
			}
			else
			{
				f = new ParameterFile();
				if (f.Load(fileName) != ParameterFileStatus.Ok)
				{
					return false;
				}
			}

			// use CopyService - ProjectDriveCopyService
			var cmd = GetCommand(_device.OnlineState == OnlineState.Online ? DownloadFileCommandName : LoadValuesCommandName);
			if (cmd == null)
			{
				return false;
			}

			cmd.Execute(cmd.CreateExecutionContext(this,
				new KeyValuePair<IDrive, IParameterFile>(_device as IDrive, f)));
			return true;
		}

		public LoadParametersFromFileResult LoadParametersFromFile(string fileName, ParameterFileLoadOptions options,
			out string errorMessage)
		{
			var pfs = IoC.TryGetInstance<IParameterFileService>();
			if (pfs == null)
			{
				errorMessage = "Failed to obtain IParameterFileService service.";
				return LoadParametersFromFileResult.ExceptionError;
			}

			// Cast between two enums of the same name in different namespaces. This relies on
			// their underlying values matching.
			var o = (FenveZa.Services.Devices.Parameters.ParameterFileLoadOptions)options;

			// The service's ParameterFileLoadResult has the numbers of LoadParametersFromFileResult (Ok = Success).
			return (LoadParametersFromFileResult)pfs.LoadParameterFileIntoDevice(fileName, _device, MergeOptions.UpdateExistingParameters, o, out errorMessage);
		}

		public LoadParametersFromFileResult LoadParametersFromFile(IParameterFile parameterFile, ParameterFileLoadOptions options,
			out string errorMessage)
		{
			var pfs = IoC.TryGetInstance<IParameterFileService>();
			if (pfs == null)
			{
				errorMessage = "Failed to obtain IParameterFileService service.";
				return LoadParametersFromFileResult.ExceptionError;
			}

			var o = (FenveZa.Services.Devices.Parameters.ParameterFileLoadOptions)options;

			return (LoadParametersFromFileResult)pfs.LoadParameterFileIntoDevice(parameterFile, _device, MergeOptions.UpdateExistingParameters, o,
				out errorMessage);
		}
		#endregion



		#region Drives Lifecycle and Copy dialog Methods
		public bool UploadParametersFromDrive()
		{
			// call copy drive api. yes, this when appears to be the underlying project object is a copy of a drive
			// (i.e. a "connect drive)... it still is used to upload to a real drive.. cool. So the name of the api
			// is confusing but it actually works.
			return Copy(CopySource.Device, CopySource.Project).Ok;
		}

		public bool DownloadParametersToDrive()
		{
			// convesely, this downloads to a drive.
			return Copy(CopySource.Project, CopySource.Device).Ok;
		}

		/// <summary>
		/// Created on first use and reused afterwards. ReleaseDevice drops the cached instance.
		/// </summary>
		public IFileTransfer Files => _fileTransfer ?? (_fileTransfer = new FileTransferImpl((_device as IDeviceBase)));

		public bool GoOnline(OnlineMismatchAction action, bool blockingAndNoUi, Action onlineTransitionComplete = null)
		{
			// An option goes online through its parent drive. Any other non-drive device throws.
			var drv = UnderlyingDevice as IDrive;

			if (drv == null)
			{
				// an option goes online through its parent drive
				if (UnderlyingDevice is IOption option)
				{
					drv = option.ParentDrive;
				}
			}

			if (drv == null)
			{
				throw new InvalidOperationException("Underlying device expected to be a drive.");
			}

			// already online
			if (drv.IsOnline)
			{
				return true;
			}

			var onlineManager = IoC.GetInstance<IOnlineManager>();

			// set up callback to notify consumer of event supplied to this function when drive goes online 
			if (onlineTransitionComplete != null)
			{
				// The local handler ignores transitions of other drives and unsubscribes itself
				// after the first transition for this drive, so the callback fires at most once.
				onlineManager.OnlineTransitionCompleted += TransitionComplete;
				void TransitionComplete(object sender, FenveZa.Virgo.ProjectActivity.Drives.Events.OnlineTransitionEventArgs args)
				{
					if (!ReferenceEquals(args.Drive, drv)) return;
					onlineManager.OnlineTransitionCompleted -= TransitionComplete;
					onlineTransitionComplete();
				}
			}

			// OnlineMismatchAction carries the MismatchBehaviour numbers (WarnUser = PromptUser, Abort = DontGoOnline).
			return onlineManager.SetDriveOnline(drv, (MismatchBehaviour)action, blockingAndNoUi ? DriveOnlineOptions.Blocking : DriveOnlineOptions.None);
		}

		public bool GoOffline(OfflineAction action)
		{
			var drv = UnderlyingDevice as IDrive;

			if (drv == null)
			{
				// an option goes offline through its parent drive
				if (UnderlyingDevice is IOption option)
				{
					drv = option.ParentDrive;
				}
			}

			if (drv == null)
			{
				throw new InvalidOperationException("Underlying device expected to be a drive.");
			}


			var onlineManager = IoC.GetInstance<IOnlineManager>();

			// this returs false in case of cancelling from external dialog or the drive is null.
			// The OfflineAction asks the drive itself for no more than going offline, which the online
			// manager does by default (user-modified parameters kept in the project).
			return onlineManager.SetDriveOffline(drv, DriveOfflineOptions.Default);
		}

		public CopyResults Copy(CopySource source, CopySource dest, CopyItems whatToCopy = CopyItems.Parameters,
			IDictionary<string, object> options = null)
		{
			// Starts as Failure. Only Project→Device and Device→Project are handled, and Ok is set
			// once the command has executed. Every other pair returns Failure.
			var copyResults = new CopyResults { Result = CopyResult.Failure };

			if (source == CopySource.Project && dest == CopySource.Device)
			{
				var cmd = GetCommand("DownloadProjectValuesToDriveCommand");
				if (cmd == null)
				{
					return copyResults;
				}
				cmd.Execute(cmd.CreateExecutionContext(this, _device));

				copyResults.Result = CopyResult.Ok;
			}
			else if (source == CopySource.Device && dest == CopySource.Project)
			{
				var cmd = GetCommand("UploadValuesToProjectDriveCommand");
				if (cmd == null)
				{
					return copyResults;
				}
				cmd.Execute(cmd.CreateExecutionContext(this, _device));

				copyResults.Result = CopyResult.Ok;
			}

			return copyResults;
		}

		#endregion 

		#region IParameters Events

		public event RequestValuesEvent RequestValuesComplete
		{
			// Handlers are attached to the underlying device, so the sender they receive is the
			// device, not this proxy. After release, add and remove do nothing.
			add
			{
				AssertIfInvalidDevice();

				if (_device != null)
				{
					_device.RequestValuesComplete += value;
				}
			}

			remove
			{
				AssertIfInvalidDevice();

				if (_device != null)
				{
					_device.RequestValuesComplete -= value;
				}
			}
		}

		public event ConfigurationStateChanged ConfigurationStateChanged
		{
			add
			{
				AssertIfInvalidDevice();

				if (_device != null)
				{
					_device.ConfigurationStateChanged += value;
				}
			}

			remove
			{
				AssertIfInvalidDevice();

				if (_device != null)
				{
					_device.ConfigurationStateChanged -= value;
				}
			}
		}

		#endregion

		#region IConnectDevice Events

		public event EventHandler OnlineStateChanged;
		public event EventHandler ConnectionSettingsChanged;
		public event EventHandler ConnectionStateChanged;
		public event EventHandler ConfigurationChanged;


		#endregion

		#region IConnectDrive Events


		public event EventHandler<SlotChangedEventArgs> SlotChanged;

		#endregion

		#region Private Methods

		private void AssertIfInvalidDevice()
		{
		}

		/// <summary>
		/// Relays the event first, then raises the IsOnline change, then recomputes
		/// ConnectionState.
		/// </summary>
		private void DeviceOnOnlineStateChanged(object sender, OnlineState state)
		{
			OnlineStateChanged?.Invoke(this, EventArgs.Empty);
			OnPropertyChanged(nameof(IsOnline));

			RefreshConnectionState();
		}

		private void OnConnectionSettingsChanged(object sender, EventArgs e)
		{
			ConnectionSettingsChanged?.Invoke(this, EventArgs.Empty);
		}

		private void DeviceOnConfigurationStateChanged(ConfigurationState state)
		{
			ConfigurationChanged?.Invoke(this, EventArgs.Empty);

			RefreshConnectionState();
		}

		private void DevicePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only these names are relayed. The device must use the same property names as this
			// class, because nameof is taken from this class's members.
			if (e.PropertyName == nameof(Mode) ||
				e.PropertyName == nameof(Model) ||
				e.PropertyName == nameof(Region) ||
				e.PropertyName == nameof (Version) ||
				e.PropertyName == nameof (Name))
			{
				OnPropertyChanged(e.PropertyName);
			}
		}

		/// <summary>
		/// Handles the drive's SlotChanged event. The slot number must be present in _slots, which
		/// only holds slots that were visible at construction, or the lookup throws.
		/// </summary>
		private void OnSlotChanged(object sender, FenveZa.Devices.SlotChangedEventArgs e)
		{
			// get previous device
			var olddevice = _slots[e.SlotNumber].Device;

			// option has changed So we have to requery to 
			((ConnectSlotImpl)_slots[e.SlotNumber]).Requery();

			// notify - parameter set is still subscribed to this event so will not destroy it.
			SlotChanged?.Invoke(this, new SlotChangedEventArgs(e.SlotNumber, olddevice, _slots[e.SlotNumber].Device));

			// dispose of connect device
			((ConnectDeviceImpl)olddevice)?.Dispose();
			
		}

		/// <summary>
		/// Requery slots to update any changes
		/// </summary>
		private void RequerySlots()
		{
			if (_slots == null)
			{
				return;
			}

			// only drives have slots
			if (Type != DeviceType.Drive)
			{
				return;
			}

			foreach (var slot in _slots)
			{
				((ConnectSlotImpl)slot.Value).Requery(true);
			}
		}

		private Command GetCommand(string name)
		{
			var manager = IoC.GetInstance<ICommandManager>();

			return manager?.GetCommandByName(name);
		}

		/// <summary>
		/// Unhooks exactly the handlers the constructor attached. The early return makes a second
		/// call harmless.
		/// </summary>
		private void ReleaseDevice()
		{
			if (_device == null)
			{
				return;
			}

			_device.ConfigurationStateChanged -= DeviceOnConfigurationStateChanged;
			_device.OnlineStateChanged -= DeviceOnOnlineStateChanged;
			_device.PropertyChanged -= DevicePropertyChanged;

			if (_device is IConnectionSettingsProvider connectionSettingsProvider && connectionSettingsProvider.Settings != null)
			{
				connectionSettingsProvider.Settings.ConnectionSettingsChanged -= OnConnectionSettingsChanged;
			}

			var drive = _device as IDrive;
			if (drive != null)
			{
				drive.SlotChanged -= OnSlotChanged;
			}

			// clear out
			_device = null;
			_fileTransfer = null;
		}

		private void RefreshConnectionState()
		{
			// The online check comes first, so a disconnected device reports Disconnected whatever
			// its configuration state. Otherwise Ok maps to Online, AwaitingOnlineRefresh maps to
			// Unknown, and every other configuration state maps to InConsistent.
			ConnectionState =	_device.OnlineState == OnlineState.Disconnected ? 
									ConnectionState.Disconnected :
								_device.ConfigurationState == ConfigurationState.Ok ? 
									ConnectionState.Online :
								_device.ConfigurationState == ConfigurationState.AwaitingOnlineRefresh ? 
									ConnectionState.Unknown : 
								ConnectionState.InConsistent;
		}

		/// <summary>
		/// An option reports its parent drive's file store, so it needs ParentDrive to be set.
		/// Returns "" when the device is not a CTItem or no path helper is registered.
		/// </summary>
		private string GetFileStorePath(Guid fileStoreId)
		{
			var dev = UnderlyingDevice;

			// Report parent's path for a drive option
			if (UnderlyingDevice.Type == DeviceType.Option)
			{
				dev = ParentDrive.UnderlyingDevice;
			}

			if (!(dev is CTItem device))
			{
				return "";
			}

			var filestorePathHelper = IoC.TryGetInstance<IFilestorePathHelper>();
			var cspStorePath = filestorePathHelper?.GetFilestorePath(fileStoreId, device);
			return cspStorePath ?? "";
		}

		IEnumerable<ParameterCopy> CloneDeviceParameters(IDevice device)
		{
			var cloneVals = new List<ParameterCopy>();

			if (device != null)
			{
				foreach (var p in device.Parameters)
				{
					cloneVals.Add(new ParameterCopy(p));
				}
			}

			return cloneVals;
		}

		/// <summary>
		/// For slot &gt; 0, clones the device in that slot and returns null when the slot is empty,
		/// which is different from an empty list. Any other slot value clones all drive parameters.
		/// </summary>
		IEnumerable<ParameterCopy> CloneDeviceParameters(IDrive drive, int slot = -1)
		{
			if (slot > 0)
			{
				var dev = drive.Slot(slot)?.Device;
				if (dev != null)
				{
					return CloneDeviceParameters(dev);
				}

				return null; // no device in slot
			}

			// default - all drive parameters
			return CloneDeviceParameters((IDevice)drive);
		}

		void ApplyCopyParameters(IEnumerable<ParameterCopy> copyParameters, IDevice device)
		{
			if (device != null)
			{
				foreach (var pc in copyParameters)
				{
					var destParam = device.Parameter(pc.ParamMenu, pc.ParamNo);

					// null means the destination device/slot does not support the source parameter (e.g. different options used in each slot)
					pc.CopyToParameter(destParam);
				}
			}
		}
		#endregion

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		[NotifyPropertyChangedInvocator]
		private void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		/// <summary>
		/// Child option proxies are disposed before this proxy releases its own device.
		/// </summary>
		public void Dispose()
		{
			Log.Debug("Disposing of Connect SDK Device proxy for {0}", Configuration?.Classifier);
			foreach (var slot in Slots)
			{
				((ConnectDeviceImpl)slot.Value.Device)?.Dispose();
			}

			ReleaseDevice();
		}

		/// <summary>
		/// Always return false for the immutable drive copy
		/// </summary>
		public bool IsActive => false;


		/// <summary>
		/// Always return false for the immutable drive copy
		/// </summary>
		public bool IsTripped => false;


		/// <summary>
		/// Always return "Disabled" for the immutable drive copy because
		/// no drive actions (run/stop/jog/reset) are supported.
		/// </summary>
		public DriveStatus DriveStatus => (DriveStatus)257;


		/// <summary>
		/// Always return no active alarms for the immutable drive copy because there is
		/// no drive connection to generate or retrieve alarms from.
		/// </summary>
		public DriveAlarms DriveAlarms => DriveAlarms.None;


		#region Private Classes


		/// <summary>
		/// Private class for holding parameter setting
		/// </summary>
		private class ParameterCopy
		{
			internal int ParamMenu { get; }
			internal int ParamNo { get; }
			internal PValue PValue { get; }
			internal string Keypad { get; }
			internal string Caption { get; }

			internal int RequestedUpdateRate { get; }

			internal bool ModifiedByUser { get; }

			internal ParameterCopy(IParameter parameter)
			{
				ParamMenu = parameter.MenuNumber;
				ParamNo = parameter.Number;
				// Snapshot of the value together with its status at clone time. Later changes to
				// the source parameter are not seen.
				PValue = new PValue(parameter.Value, parameter.Value.Status);
				Keypad = parameter.Keypad;
				Caption = parameter.Caption;
				RequestedUpdateRate = parameter.RequestedUpdateRate;
				ModifiedByUser = parameter.ModifiedByUser;
			}

			internal void CopyToParameter(IParameter parameter)
			{
				if (parameter == null)
					return;

				parameter.Value = PValue;
				parameter.Keypad = Keypad;
				parameter.Caption = Caption;
				parameter.RequestedUpdateRate = RequestedUpdateRate;
				parameter.ModifiedByUser = ModifiedByUser;
			}
		}

		#endregion
	}
}
