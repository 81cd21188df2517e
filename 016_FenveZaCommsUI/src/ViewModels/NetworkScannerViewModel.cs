using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Input;
using FenveZa.Common.Utils.General;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Comms.UI.Strings;
using FenveZa.Comms.UI.Views;
using FenveZa.Connection;
using FenveZa.CommsServer;
using FenveZa.Services.Devices;
using FenveZa.Comms.Discovery;
using FenveZa.Services.Discovery;
using FenveZa.Services.Discovery.UI;
using NLog;
using Protocol = FenveZa.CommsServer.Protocol;

namespace FenveZa.Comms.UI.ViewModels
{
	/// <summary>
	/// <para>
	/// If AllowSelectionOfDevices is false, device selection is determined by whether the device address is ignored.
	/// </para>
	/// <para>
	/// AutoStart = The scan will start as soon as the drive scanner loads.
	/// </para>
	/// <para>
	/// AutoClose
	/// CloseOnSuccess (WhenAllNodesFound) = Close automatically after all unconfigured nodes have been found.
	///								Closing will not occur if there are unreachable nodes.
	/// CloseOnSuccessAndWarnings (AfterScanCompletes) = Close automatically after the scan completes.
	/// NoClose (Manual) = Dialog will not be closed automatically.
	/// </para>
	/// <para>
	/// UiMode = Default (Default), ProgressAndCountToolTipOnly
	/// </para>
	/// </summary>
	[Export(typeof(FenveZa.Services.Discovery.UI.INetworkScannerDialog))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public sealed class NetworkScannerViewModel : ViewModelBase, FenveZa.Services.Discovery.UI.INetworkScannerDialog, IDisposable
	{
		#region Fields

		// Imported services and factories

		[Import(typeof(IDeviceDiscovery))]
		private IDeviceDiscovery _discovery;

		[Import]
		private IDeviceManager _deviceManager;

		private Window _dialog;
		private ICommand _startCommand;
		private ICommand _stopCommand;
		private ICommand _settingsCommand;
		private ICommand _okCommand;
		private ICommand _cancelCommand;
		private ICommand _loadedCommand;
		private ICommand _windowMouseDownCommand;
		private readonly ICommand _identifyNodeCommand;
		private readonly ICommand _configureAddressCommand;

		private ScanningStates _scanningState;
		private ScanTask _currentScanTask;
		private bool _hasUnreachableDevices;
		private bool _rerunDiscoveryOnCompletion;
		private bool _rescanNeeded;
		private bool _earlyAcceptWanted;
		private bool _hasScanned;
		private bool _showDetailsSection;

		private readonly List<IDiscoveredAndMonitoredDrive> _discoveredDrives;

		#endregion Fields

		#region Properties

		/// <summary>
		/// Gets a collection of scanning tasks being performs as you scan
		/// </summary>
		public ObservableCollection<ScanTask> ScanningTasks { get; private set; }

		/// <summary>
		/// Gets or sets the scanning state.
		/// </summary>
		public ScanningStates ScanningState
		{
			get
			{
				return _scanningState;
			}
			set
			{
				if (value != _scanningState)
				{
					_scanningState = value;
					// IsScanning is derived from the state, so it must be raised with it.
					RaisePropertyChanged("ScanningState");
					RaisePropertyChanged("IsScanning");
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the NetworkScannerViewModel is currently scanning
		/// </summary>
		public bool IsScanning
		{
			get
			{
				// Cancelling still counts as scanning, because the service is running until its
				// completion event.
				return _scanningState == ScanningStates.Scanning || _scanningState == ScanningStates.Cancelling;
			}
		}

		/// <summary>
		/// Gets a value indicating whether a discovery has completed.
		/// </summary>
		public bool HasScanned
		{
			get
			{
				return _hasScanned;
			}
			set
			{
				if (value != _hasScanned)
				{
					_hasScanned = value;
					RaisePropertyChanged("HasScanned");
				}
			}
		}

		/// <summary>
		/// Gets or sets the discovered drives.
		/// </summary>
		public ObservableCollection<DetectedDriveViewModel> Drives { get; private set; }

		/// <summary>
		/// Gets or sets the unreachable drives.
		/// </summary>
		public ObservableCollection<DetectedDriveViewModel> UnreachableDrives { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether all of the discovered devices are selected.
		/// </summary>
		public bool AllDevicesSelected
		{
			get
			{
				// An empty list counts as all selected, so the "select all" box shows checked
				// before anything is found.
				return Drives.Count == 0 || Drives.All(d => d.IsSelected);
			}
			set
			{
				// SET when CHECK or UNCHECK all drives
				foreach (DetectedDriveViewModel driveViewModel in Drives)
				{
					// "Select all" never changes drives that cannot be selected or are ignored.
					if (!driveViewModel.IsSelectable || driveViewModel.Ignore)
					{
						continue;
					}

					driveViewModel.IsSelected = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the discovery has unreachable devices or not.
		/// </summary>
		public bool HasUnreachableDevices
		{
			get
			{
				return _hasUnreachableDevices;
			}
			set
			{
				if (_hasUnreachableDevices != value)
				{
					_hasUnreachableDevices = value;
					RaisePropertyChanged("HasUnreachableDevices");
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the device configurator has discovered unconfigured drives by performing a discovery.
		/// True if the users has changed the existing drives discovered and clicks 'OK'.
		/// This forces the the main window to do discovery again due to changes in drives.
		/// </summary>
		public bool RescanNeeded
		{
			get
			{
				return _rescanNeeded;
			}
			set
			{
				// Raises a change even when the value is unchanged.
				_rescanNeeded = value;
				RaisePropertyChanged("RescanNeeded");
			}
		}

		/// <summary>
		/// Gets the total number of unconfigured drives found.
		/// </summary>
		public int TotalNumberOfDrivesFound { get { return Drives.Count + UnreachableDrives.Count; } }

		/// <summary>
		/// Gets or sets a value indicating whether the details section should be displayed.
		/// </summary>
		public bool ShowDetailsSection
		{
			get
			{
				return _showDetailsSection;
			}
			set
			{
				if (value == _showDetailsSection)
				{
					return;
				}

				_showDetailsSection = value;
				RaisePropertyChanged("ShowDetailsSection");
			}
		}

		/// <summary>
		/// Gets the okCommand.
		/// </summary>
		public ICommand OkCommand
		{
			get
			{
				return _okCommand ?? (_okCommand = new DelegateCommand(OnOk, CanOk));
			}
		}

		/// <summary>
		/// Gets the cancelCommand.
		/// </summary>
		public ICommand CancelCommand
		{
			get
			{
				return _cancelCommand ?? (_cancelCommand = new DelegateCommand(OnCancel, CanCancel));
			}
		}

		/// <summary>
		/// Gets the startCommand.
		/// </summary>
		public ICommand StartCommand
		{
			get
			{
				return _startCommand ?? (_startCommand = new DelegateCommand(Start, CanStart));
			}
		}

		/// <summary>
		/// Gets the stopCommand.
		/// </summary>
		public ICommand StopCommand
		{
			get
			{
				return _stopCommand ?? (_stopCommand = new DelegateCommand(Stop, CanStop));
			}
		}

		/// <summary>
		/// Gets the settingsCommand.
		/// </summary>
		public ICommand EditSettingsCommand
		{
			get
			{
				return _settingsCommand ?? (_settingsCommand = new DelegateCommand(EditSettings, CanEditSettings));
			}
		}

		/// <summary>
		/// Gets the onloadCommand.
		/// </summary>
		public ICommand OnLoadedCommand
		{
			get
			{
				return _loadedCommand ?? (_loadedCommand = new DelegateCommand(OnLoaded));
			}
		}

		/// <summary>
		/// Gets the window MouseDown command.
		/// </summary>
		public ICommand WindowMouseDownCommand
		{
			get
			{
				return _windowMouseDownCommand ?? (_windowMouseDownCommand = new DelegateCommand<MouseButtonEventArgs>(OnWindowMouseDown));
			}
		}

		#endregion Properties

		#region Constructors

		public NetworkScannerViewModel()
		{
			Drives = new ObservableCollection<DetectedDriveViewModel>();
			UnreachableDrives = new ObservableCollection<DetectedDriveViewModel>();
			_discoveredDrives = new List<IDiscoveredAndMonitoredDrive>();
			ScanningTasks = new ObservableCollection<ScanTask>();

			_identifyNodeCommand = new DelegateCommand<DetectedDriveViewModel>(OnIdentifyNodeCommand);
			_configureAddressCommand = new DelegateCommand<DetectedDriveViewModel>(OnConfigureAddressCommand);
			Title = SR.DefaultScannerDialogTitle;
		}

		#endregion Constructors

		#region Local Methods

		private void OnLoaded()
		{
			HasScanned = false;
			if (AutoStart)
			{
				Start();
			}
		}

		private void OnOk()
		{
			// Accepting first copies the selected drives into DiscoveredDrives. If any drives are
			// still unreachable, the user must confirm before the dialog closes with true.
			if (!_discovery.IsDiscoveryRunning)
			{
				GetDiscoveredDrives();
				if (UnreachableDrives.Count > 0)
				{
					string message = UnreachableDrives.Count == 1 ? SR.UnreachableDriveDetectedConfirmation : SR.UnreachableDrivesDetectedConfirmation;
					if (MessageBox.Show(message, SR.UnreachableDrivesDialogTitle, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
					{
						return;
					}
				}
				_dialog.DialogResult = true;
			}
			else
			{
				MessageBoxResult result = MessageBox.Show(SR.AcceptResultsEarlyQuestion, SR.AcceptResultsEarlyTitle, MessageBoxButton.YesNo, MessageBoxImage.Question);
				if (result == MessageBoxResult.Yes)
				{
					// Early accept works by cancelling the scan. DiscoveryOnDiscoveryCompleted
					// calls OnOk again once the scan ends, but only when AllowSelectionOfDevices
					// is false.
					AutoClose = FenveZa.Services.Discovery.UI.NetworkScannerAutoCloseMode.CloseOnSuccessAndWarnings;
					_earlyAcceptWanted = true;
					Stop();
				}
			}
		}

		private bool CanOk()
		{
			// OK needs at least one found drive. While a scan runs, it is enabled only if
			// AllowAcceptBeforeDiscoveryEnds is set and the scan is not already stopping.
			return Drives.Count > 0 && (!_discovery.IsDiscoveryRunning || (AllowAcceptBeforeDiscoveryEnds && !_discovery.IsDiscoveryStopping));
		}

		private void OnCancel()
		{
			if (_discovery.IsDiscoveryRunning)
			{
				Stop();
			}

			_dialog.DialogResult = false;
		}

		private bool CanCancel()
		{
			return !_discovery.IsDiscoveryStopping;
		}

		private bool CanStart()
		{
			return !_discovery.IsDiscoveryRunning;
		}

		private bool CanStop()
		{
			return _discovery.IsDiscoveryRunning && !_discovery.IsDiscoveryStopping;
		}

		private void EditSettings()
		{
			// Opening the settings turns auto-close off, so the dialog stays open after a rescan.
			AutoClose = FenveZa.Services.Discovery.UI.NetworkScannerAutoCloseMode.NoClose;
			var settingsDialog = new DiscoverySettingsDialog(DiscoverySettings);
			settingsDialog.ShowApplyAndScanForDrivesButton = false;
			if (settingsDialog.ShowDialog() == true)
			{
				// Take a copy of the saved settings (indirectly from the DiscoverySettingsDialog)
				DiscoverySettings = settingsDialog.Settings;
				DiscoverySettings.SetDefaults(settingsDialog.Settings, true, true);

				if (_discovery.IsDiscoveryRunning)
				{
					// While scanning, a placeholder task shows the restart. The scan is stopped,
					// and the flag makes the completion handler rebuild the tasks and start again.
					ScanningTasks.Add(new ScanTask(SR.RestartScanTaskname, null));
					Stop();
					_rerunDiscoveryOnCompletion = true;
				}
				else
				{
					// SetupScanTasks replaces the whole task list to match the new settings before
					// the new scan.
					SetupScanTasks();
					Start();
				}
			}
		}

		private bool CanEditSettings()
		{
			return true;
		}

		private void OnIdentifyNodeCommand(DetectedDriveViewModel drive)
		{
			Requires.NotNull(drive, "drive");
			_discovery.FlashDevice(drive.Drive.CommsDiscoveredDrive);
		}

		private void OnConfigureAddressCommand(DetectedDriveViewModel drive)
		{
			Requires.NotNull(drive, "drive");

			// Addresses of drives in Drives on the same PC network interface are passed
			// to the editor as conflicts.
			var conflictingAddresses = Drives.Select(vm => vm.Drive).Where(d => d.PcNetworkInterface == drive.Drive.PcNetworkInterface).Select(d => d.Address.NetIPAddress).ToList();
			var configureAddressDialog = new EthAddressEditorDialog(drive.Drive, conflictingAddresses) { Owner = Application.Current.MainWindow };
			bool? reconfigureAddressResult = configureAddressDialog.ShowDialog();
			if (reconfigureAddressResult == true)
			{
				// new address has been set, refresh
				UnreachableDrives.Remove(drive);
				HasUnreachableDevices = UnreachableDrives.Count > 0;
				DiscoveredDrives.Add(drive.Drive);
				Drives.Add(drive);
				RescanNeeded = true;
				// A fixed drive turns an otherwise empty scan into a completed one.
				if (ScanningState == ScanningStates.CompletedNothingFound)
				{
					ScanningState = ScanningStates.Completed;
				}
			}
		}

		// Left click stops automatic closing; Ctrl + double right click allows selection of devices
		private void OnWindowMouseDown(MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Left && e.ButtonState == MouseButtonState.Pressed)
			{
				AutoClose = FenveZa.Services.Discovery.UI.NetworkScannerAutoCloseMode.NoClose;
			}

			// Only Ctrl plus a double right-click enables selection. The property has no change
			// notification of its own, so it is raised by hand.
			if (e.ChangedButton != MouseButton.Right || e.ButtonState != MouseButtonState.Pressed || e.ClickCount != 2
				|| !Keyboard.IsKeyDown(Key.LeftCtrl))
			{
				return;
			}

			AllowSelectionOfDevices = true;
			AutoClose = FenveZa.Services.Discovery.UI.NetworkScannerAutoCloseMode.NoClose;
			RaisePropertyChanged("AllowSelectionOfDevices");
		}

		#endregion Local Methods

		// This must contain the start of the scan, and all of handler method details for the discovery scanner
		public void Start()
		{
			// before calling StartDiscovery - 
			// it is possible for a scan to be running already if the new scan is being called from the Re-Scan
			// button being pressed.
			if (_discovery.IsDiscoveryRunning)
			{
				// Also guards the handler subscriptions below. These are removed by the
				// completion handler of the running scan, or below when the start fails.
				return;
			}

			_discovery.DiscoveryStarted += DiscoveryOnDiscoveryStarted;
			_discovery.DiscoveryCompleted += DiscoveryOnDiscoveryCompleted;
			_discovery.LookingForNode += DiscoveryOnLookingForNode;
			_discovery.LookingOnNetwork += DiscoveryOnLookingOnNetwork;
			_discovery.NodeDiscovered += DiscoveryOnNodeDiscovered;

			if (DiscoverySettings == null)
			{
				DiscoverySettings = DiscoverySettings.Default;
			}

			// Start discovery
			Drives.Clear();
			DiscoveredDrives.Clear();
			UnreachableDrives.Clear();
			HasUnreachableDevices = false;
			RescanNeeded = false;
			_earlyAcceptWanted = false;
			_rerunDiscoveryOnCompletion = false;
			RaisePropertyChanged("TotalNumberOfDrivesFound");

			foreach (ScanTask scanTask in ScanningTasks)
			{
				// Keeps the task entries but zeroes their counts and text, so the progress shown
				// belongs to this scan only.
				scanTask.Reset();
			}

			bool started = _discovery.StartDiscovery(DiscoverySettings, FenveZa.Services.Discovery.DiscoveryOptions.Default, FenveZa.Services.Discovery.DeviceMonitoringOptions.NoMonitor);
			if (!started)
			{
				// On a failed start, no completion event is expected, so the state shows the error
				// directly.
				DetachDiscoveryHandlers();
				ScanningState = ScanningStates.ErrorCantStart;
			}
		}

		internal void Stop()
		{
			if (_discovery.IsDiscoveryRunning)
			{
				// The state becomes Cancelling before cancelling, so IsScanning stays true until
				// the completion handler sets the final state.
				ScanningState = ScanningStates.Cancelling;
				_discovery.CancelDiscovery();
			}
		}

		/// <summary>
		/// Detaches the handlers that Start attached.
		/// </summary>
		private void DetachDiscoveryHandlers()
		{
			_discovery.DiscoveryStarted -= DiscoveryOnDiscoveryStarted;
			_discovery.DiscoveryCompleted -= DiscoveryOnDiscoveryCompleted;
			_discovery.LookingForNode -= DiscoveryOnLookingForNode;
			_discovery.LookingOnNetwork -= DiscoveryOnLookingOnNetwork;
			_discovery.NodeDiscovered -= DiscoveryOnNodeDiscovered;
		}

		/// <summary>
		/// Runs once per Start. It detaches the handlers that Start attached, so the next Start
		/// does not subscribe them twice.
		/// </summary>
		void DiscoveryOnDiscoveryCompleted(object sender, EventArgs eventArgs)
		{
			// Remove attached handlers to prevent further message processing
			DetachDiscoveryHandlers();

			// Completed versus CompletedNothingFound is decided from the discovery service's own
			// list, not from Drives.
			ScanningState = _discovery.DiscoveredDrives.Count > 0 ? ScanningStates.Completed : ScanningStates.CompletedNothingFound;

			HasScanned = true;
			// We're in the event of the discovery being complete - the most recent scan task should be active
			// and end of its execution. Run Up the results of this Scan task
			GetDiscoveryResults();
			if (_currentScanTask != null)
			{
				_currentScanTask.Status = ScanTaskStatus.Completed;
				_currentScanTask.SetCompletionActionMessage();
				_currentScanTask = null;
			}
			// A settings change during a scan rebuilds the task list and restarts. The early
			// return skips auto-close for the cancelled scan.
			if (_rerunDiscoveryOnCompletion)
			{
				// Rerun the Discovery scan - due to settings being changed
				_rerunDiscoveryOnCompletion = false;

				SetupScanTasks();

				Start();
				return;
			}

			// Auto-close applies only when device selection is not allowed, and only if the scan
			// ran to the end or the user asked to accept early.
			if (!AllowSelectionOfDevices && (!_discovery.WasDiscoveryCancelled || _earlyAcceptWanted))
			{
				// Configuration selection changes are NOT allowed and
				// the scan was completed fully OR the results were accepted early - close the dialog
				if (AutoClose == FenveZa.Services.Discovery.UI.NetworkScannerAutoCloseMode.CloseOnSuccessAndWarnings)
				{
					OnOk();
				}
				else if (AutoClose == FenveZa.Services.Discovery.UI.NetworkScannerAutoCloseMode.CloseOnSuccess)
				{
					// Scan completed - found at least 1 unconfigured drive and no unreachable nodes
					if (Drives.Any() && !UnreachableDrives.Any())
					{
						OnOk();
					}
				}

				// Reset after the checks above so that later scans in the same dialog never close
				// it on their own.
				AutoClose = FenveZa.Services.Discovery.UI.NetworkScannerAutoCloseMode.NoClose;	// Always do this after the code above
			}
			else if (_discovery.WasDiscoveryCancelled)
			{
				// A scan the user cancelled turns off auto-close for the rest of the dialog's
				// life.
				AutoClose = FenveZa.Services.Discovery.UI.NetworkScannerAutoCloseMode.NoClose;
			}

			// Command states depend on the discovery service, so the UI is asked to re-query
			// CanExecute now that the scan has ended.
			CommandManager.InvalidateRequerySuggested();
		}

		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		private void DiscoveryOnDiscoveryStarted(object sender, EventArgs eventArgs)
		{
			ScanningState = ScanningStates.Scanning;
		}

		private void DiscoveryOnNodeDiscovered(object sender, DiscoveredNodeEventArgs discoveredNodeEventArgs)
		{
			IDiscoveredAndMonitoredDrive node = discoveredNodeEventArgs.Node;

			// An ignored address is either counted and hidden, or shown disabled and unselected
			// when ShowIgnoredAddresses is true.
			bool ignore = IgnoreAddresses != null && IgnoreAddresses.Contains(node.Address);
			if (ignore && !ShowIgnoredAddresses)
			{
				if (_currentScanTask != null)
				{
					_currentScanTask.NumberOfIgnoredDrives += 1;
				}
			}
			else
			{
				// DEVICE DERIVATIVE SUPPORTED BY OEM CHECK
				bool derivativeSupported = _deviceManager.IsProductDerivativeSupportedByOEM(node.CommsDiscoveredDrive.Derivative, node.CommsDiscoveredDrive.DriveType);

				if (derivativeSupported)
				{
					Drives.Add(new DetectedDriveViewModel(node)
					{
						IdentifyCommand = _identifyNodeCommand,
						ConfigureAddressCommand = _configureAddressCommand,
						Ignore = ignore,
						IsSelectable = !ignore,
						IsSelected = !ignore
					});

					if (_currentScanTask != null)
					{
						_currentScanTask.NumberOfDrives += 1;
					}
				}
				else
				{
					Logger.Warn("Omitting unsupported drive {0} at {1}", node.DriveTypeName, node.Address.DisplayStringNoSlot);
				}
			}

			// The first found drive can enable OK, so commands are re-queried then.
			if (Drives.Count == 1)
			{
				//force switch to visible mode of 'ok' button when the first drive has been found
				CommandManager.InvalidateRequerySuggested();
			}

			RaisePropertyChanged("TotalNumberOfDrivesFound");
		}

		private void DiscoveryOnLookingOnNetwork(NetworkInterface networkInterface)
		{
			// Haven't already found a Ethernet task entry in the scan list
			if (_currentScanTask == null || _currentScanTask.Protocol.Value != Protocol.T_PROTOCOL.ETHERNET)
			{
				if (_currentScanTask != null)
				{
					// IF we've changed - close the existing task as being complete
					_currentScanTask.Status = ScanTaskStatus.Completed;
					_currentScanTask.SetCompletionActionMessage();
				}

				// Grab the next scan task to work on
				_currentScanTask = ScanningTasks.FirstOrDefault(t => t.Protocol.Value == Protocol.T_PROTOCOL.ETHERNET);
			}

			if (_currentScanTask != null)
			{
				_currentScanTask.Status = ScanTaskStatus.Active;
				_currentScanTask.CurrentAction = networkInterface.Name;
			}
		}

		private void DiscoveryOnLookingForNode(CommsAddress nodeAddress, Protocol protocol)
		{
			// Same task switching as for Ethernet, keyed on the protocol value. Only RTU progress
			// updates the action text, with port, baud and node.
			if (_currentScanTask == null || _currentScanTask.Protocol.Value != protocol.Value)
			{
				if (_currentScanTask != null)
				{
					// IF we've changed - close the existing task as being complete
					_currentScanTask.Status = ScanTaskStatus.Completed;
					_currentScanTask.SetCompletionActionMessage();
				}

				// Grab the next scan task to work on
				_currentScanTask = ScanningTasks.FirstOrDefault(t => t.Protocol.Value == protocol.Value);
			}

			if (_currentScanTask != null && protocol.Value == Protocol.T_PROTOCOL.RTU)
			{
				_currentScanTask.Status = ScanTaskStatus.Active;
				_currentScanTask.CurrentAction = string.Format(SR.RtuNodeScanFormat, protocol.ComPort, BaudRateConverter(protocol), nodeAddress.PrimaryAddressAsString);
			}
		}

		private void GetDiscoveredDrives()
		{
			_discoveredDrives.Clear();
			foreach (DetectedDriveViewModel drive in Drives)
			{
				if (drive.IsSelected)
				{
					_discoveredDrives.Add(drive.Drive);
				}
			}

			// Sorted by address text. The cast requires every accepted drive to wrap a
			// DiscoveredNode.
			_discoveredDrives.Sort((d1, d2) => Connection.CommsAddress.Compare(d1.CommsDiscoveredDrive.Address.ToString(), d2.CommsDiscoveredDrive.Address.ToString()));
		}

		private void GetDiscoveryResults()
		{
			// With IgnoreUnreachableDevices set, the unreachable list stays as Start left it,
			// which is empty.
			if (!IgnoreUnreachableDevices)
			{
				UnreachableDrives.Clear();

				foreach (var drive in _discovery.DiscoveredUnconfiguredNodes)
				{
					var item = new DetectedDriveViewModel(drive);
					item.IdentifyCommand = _identifyNodeCommand;
					item.ConfigureAddressCommand = _configureAddressCommand;
					UnreachableDrives.Add(item);
				}

				HasUnreachableDevices = UnreachableDrives.Count > 0;
				if (HasUnreachableDevices)
				{
					// The details section is only ever opened here, never closed, so the user sees
					// unreachable drives.
					ShowDetailsSection = true;
				}

				if (_currentScanTask != null)
				{
					// The unreachable count is charged to whichever task was active when the scan
					// ended.
					_currentScanTask.NumberOfUnreachableDrives = UnreachableDrives.Count;
				}

				RaisePropertyChanged("TotalNumberOfDrivesFound");
			}
		}

		private void SetupScanTasks()
		{
			// Tasks are built in order RTU then Ethernet. With neither enabled, the list is empty
			// and no progress is shown.
			ScanningTasks.Clear();

			if (DiscoverySettings.ScanRTU)
			{
				ScanningTasks.Add(new ScanTask(string.Format(SR.ScanTaskRtuWithRange, DiscoverySettings.StartRtuNode, DiscoverySettings.EndRtuNode), Protocol.DefaultRTUProtocol()));
			}

			if (DiscoverySettings.ScanEthernet)
			{
				ScanningTasks.Add(new ScanTask(SR.ScanTaskEthernet, Protocol.EthernetProtocol()));
			}
		}

		// This function converts from BAUD_RATE enum into actual int for UI
		private int BaudRateConverter(Protocol proto)
		{
			// Any other baud rate value is shown as 19200. For example, BAUD_57600 gives 57600.
			int baudRate = 19200;
			if (proto.BaudRate == BaudRate.T_BAUD_RATE.BAUD_115200)
			{
				baudRate = 115200;
			}
			else if (proto.BaudRate == BaudRate.T_BAUD_RATE.BAUD_57600)
			{
				baudRate = 57600;
			}
			else if (proto.BaudRate == BaudRate.T_BAUD_RATE.BAUD_38400)
			{
				baudRate = 38400;
			}
			return baudRate;
		}

		public void Dispose()
		{
		}

		public bool ShowDialog()
		{
			//intial startup and first time of running
			ScanningState = ScanningStates.Stopped;
			DiscoveredDrives.Clear();
			Drives.Clear();
			UnreachableDrives.Clear();
			HasUnreachableDevices = false;
			RescanNeeded = false;
			if (DiscoverySettings == null)
			{
				DiscoverySettings = DiscoverySettings.Default;
			}

			SetupScanTasks();

			if (AllowSelectionOfDevices)
			{
				ShowDetailsSection = true;
			}

			_dialog = new Views.NetworkScannerDialog { Owner = Application.Current.MainWindow, DataContext = this };
			bool? result = _dialog.ShowDialog();
			return result == true;
		}

		#region INetworkScannerDialog

		/// <summary>
		/// Gets the discovery service.
		/// </summary>
		public IDeviceDiscovery DiscoveryService { get { return _discovery; } }

		/// <summary>
		/// Gets or sets the dialog title.
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to start scanning when the dialog is shown.
		/// </summary>
		public bool AutoStart { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to close scanning dialog automatically
		/// when all nodes have been found, or the scan has completed.
		/// </summary>
		public FenveZa.Services.Discovery.UI.NetworkScannerAutoCloseMode AutoClose { get; set; }

		/// <summary>
		/// Gets or sets initial UI mode
		/// Default = Default.
		/// </summary>
		public FenveZa.Services.Discovery.UI.NetworkScannerUiMode UiMode { get; set; }

		/// <summary>
		/// Gets or sets the discovery settings to use for scanning.
		/// </summary>
		public DiscoverySettings DiscoverySettings { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to allow the tasks that can be scanned to be changed by the user.
		/// Default = false
		/// </summary>
		public bool AllowSettingsToBeChanged { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to allow the selection of drives added to the list.
		/// </summary>
		public bool AllowSelectionOfDevices { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether drives should be accumulated and responded at the end of discovery.
		/// Default = false.
		/// </summary>
		public bool OnlyShowDevicesAtEndOfDiscovery { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the OK button is enabled even though the discovery is not complete.
		/// Default = false.
		/// This will allow at least one drive to be accepted by the user.
		/// </summary>
		public bool AllowAcceptBeforeDiscoveryEnds { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to ignore unreachable devices discovered during discovery.
		/// Default = false.
		/// </summary>
		public bool IgnoreUnreachableDevices { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to remove duplicate for the same address when accepted.
		/// </summary>
		public bool RemoveDuplicates { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether to show ignored device in the dialog as disabled or not shown at all.
		/// Default = false.
		/// </summary>
		public bool ShowIgnoredAddresses { get; set; }

		/// <summary>
		/// Gets or sets the menu text to override the default text on the Ok button.
		/// Default = null.
		/// </summary>
		public string OkButtonText { get; set; }

		/// <summary>
		/// Gets the drives that were detected after clicking accept.
		/// </summary>
		public IList<IDiscoveredAndMonitoredDrive> DiscoveredDrives
		{
			get
			{
				// Returns the internal list itself. Start and ShowDialog clear it, and OnOk
				// refills it with the selected drives.
				return _discoveredDrives;
			}
		}

		/// <summary>
		/// Gets or sets the addresses to be ignored
		/// </summary>
		public IList<Connection.CommsAddress> IgnoreAddresses { get; set; }

		#endregion INetworkScannerDialog
	}
}
