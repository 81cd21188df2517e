/*
 * Scans the networks used by the current project for drives, adds the drives the user selects, and
 * moves existing offline drives to the addresses at which they were found. OnExecute first indexes
 * the project's drives by serial number and by address, and from their address kinds it chooses
 * which buses the discovery dialog scans. While the dialog runs, CheckDevice uses those two
 * indexes to filter each discovered drive and records address changes in _addressReassignments.
 * After the dialog is accepted, the AddDrivesToProjectCommand adds the selected drives, and a
 * background task then applies the recorded reassignments, stops the progress overlay and clears
 * all three dictionaries. The dictionaries are created anew for each run, so CheckDevice only
 * works while OnExecute has them set up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Commands.Ribbon;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Comms.Discovery;
using FenveZa.Comms.UI;
using FenveZa.Connection;
using FenveZa.CommsServer;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Services.Connections.TwinCATADSSupport;
using FenveZa.Services.Devices;
using FenveZa.Virgo.Project.Drives.Strings;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Projects.Commands;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.ProjectActivity.Workspace.ViewModels;

namespace FenveZa.Virgo.Project.Drives.Commands
{
	[ExportCommand("Project")]
	public class ScanAndAddDrivesCommand : DeviceCommand, IRibbonProjectTabGroupedCommand, IRibbonProjectTabCommand, IRibbonCommand
	{
		private const string COMMAND_ID = "Project.ScanAndAddDrivesCommand";

		[Import]
		private ICommandManager _commandManager;

		[Import]
		private IProjectManager _projectManager;

		[Import]
		private IDeviceManager _deviceManager;

		[Import]
		private IProgressOverlay _progress;

		/// <summary>
		/// Project drives grouped by their current comms address; CheckDevice uses it to find
		/// clashes with drives that have no known serial match.
		/// </summary>
		private Dictionary<CommsAddress, List<IDrive>> _devicesByAddress;

		/// <summary>
		/// Project drives grouped by non-zero serial number; one serial can map to several drives
		/// when the project holds duplicates.
		/// </summary>
		private Dictionary<ulong, List<IDrive>> _serialNumbersInProject;

		/// <summary>
		/// New connection settings for existing offline drives, filled by CheckDevice and applied
		/// only after the dialog has been accepted.
		/// </summary>
		private Dictionary<IDrive, ConnectionSettings> _addressReassignments;

		public ProjectTabGroup ProjectTabGroup => ProjectTabGroup.Add;

		public string GroupName => "Project.Add";

		public bool IsPrimary => false;

		public override bool HasImage => true;

		public override int SortIndex => 12;

		public ScanAndAddDrivesCommand()
			: base(SR.ScanAndAddDrivesCommand_Title, "Project.ScanAndAddDrivesCommand", typeof(DeviceCommand), SR.ScanAndAddDrivesCommand_Tooltip)
		{
			base.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/ScanAndAddDrivesCommand.png");
		}

		protected override bool OnisAvailable(DeviceCommandContext commandContext)
		{
			return commandContext?.Parameter is IProject;
		}

		protected override bool OnCanExecute(CommandContext commandContext)
		{
			// Enabling depends only on the current project being editable; the parameter checked
			// in OnisAvailable is not looked at here.
			IProject project = _projectManager.CurrentProject;
			if (project != null)
			{
				return project.IsEditable;
			}
			return false;
		}

		protected override void OnExecute(DeviceCommandContext commandContext)
		{
			if (!_projectManager.IsProjectLoaded)
			{
				return;
			}
			IProject project = _projectManager.CurrentProject;
			IEnumerable<IDevice> devicesInProject = project.Devices;
			_devicesByAddress = new Dictionary<CommsAddress, List<IDrive>>();
			_serialNumbersInProject = new Dictionary<ulong, List<IDrive>>();
			_addressReassignments = new Dictionary<IDrive, ConnectionSettings>();
			bool anyIp = false;
			bool anyRtu = false;
			bool anyBle = false;
			bool anyAds = false;
			uint highestRtu = 1u;
			foreach (IDevice device2 in devicesInProject)
			{
				if (!(device2 is IDrive iDrive))
				{
					continue;
				}
				// A serial number of 0 is not indexed, so such drives can only be matched by
				// address.
				if (iDrive.SerialNumber > 0)
				{
					if (_serialNumbersInProject.ContainsKey(iDrive.SerialNumber))
					{
						_serialNumbersInProject[iDrive.SerialNumber].Add(iDrive);
					}
					else
					{
						_serialNumbersInProject.Add(iDrive.SerialNumber, new List<IDrive>
						{
							iDrive
						});
					}
				}
				// Drives without connection settings take part in the serial match only and do not
				// affect which buses are scanned.
				if (iDrive.ConnectionSettings == null)
				{
					continue;
				}
				CommsAddress a = iDrive.ConnectionSettings.Address;
				if (_devicesByAddress.ContainsKey(a))
				{
					_devicesByAddress[a].Add(iDrive);
				}
				else
				{
					_devicesByAddress.Add(a, new List<IDrive>
					{
						iDrive
					});
				}
				// Each address is counted as exactly one of IP, Bluetooth LE, TwinCAT ADS or, if
				// none of these, RTU; only RTU addresses feed highestRtu.
				if (a.IsIPAddress)
				{
					anyIp = true;
					continue;
				}
				if (a.IsBluetoothAddress)
				{
					anyBle = true;
					continue;
				}
				if (a.IsTwinCATADSAddress)
				{
					anyAds = true;
					continue;
				}
				anyRtu = true;
				if (a.PrimaryAddressAsInteger > highestRtu)
				{
					highestRtu = (uint)a.PrimaryAddressAsInteger;
				}
			}
			DiscoverySettings settings = DiscoverySettings.Default;
			// When the project has no drive with an address, the default discovery settings are
			// used as they are.
			if (anyRtu || anyIp || anyBle || anyAds)
			{
				settings.ScanRTU = anyRtu;
				settings.ScanEthernet = anyIp;
				settings.ScanBluetoothLE = anyBle;
				settings.ScanTwinCATADS = anyAds;
				if (anyAds)
				{
					settings.CustomProtocolIdentifier = AdsProtocolEngine.StaticProtocolIdentifier;
				}
			}
			// The RTU scan range is stretched to five nodes past the highest node used in the
			// project and capped at 247; for example, a highest node of 30 with EndRtuNode 20
			// gives 35, while 245 gives Min(250, 247) = 247.
			if (anyRtu && settings.EndRtuNode < highestRtu + 5)
			{
				settings.EndRtuNode = Math.Min((int)highestRtu + 5, 247);
			}
			NetworkScannerConfiguration discoveryConfiguration = new NetworkScannerConfiguration
			{
				Title = SR.ScanAndAddDrivesDialogTitle,
				DiscoverySettings = settings,
				ShowDetailsSection = true,
				SelectionMode = NetworkScannerSelectionMode.MultiFromNetwork,
				AllowSettingsToBeChanged = true,
				AllowAcceptBeforeDiscoveryEnds = true,
				AllowAddressConfigAlways = true,
				ShowIgnoredAddresses = false,
				AutoStart = true,
				AutoClose = NetworkScannerAutoCloseMode.None,
				UpdateDefaultDiscoverySettingsMode = DiscoverySettingsSaveMode.SaveNonPortSettings
			};
			// The handler is attached only for the duration of the modal dialog, so CheckDevice
			// runs only during this scan.
			discoveryConfiguration.CheckDevice += CheckDevice;
			bool attachDrive = discoveryConfiguration.ShowDialog();
			discoveryConfiguration.CheckDevice -= CheckDevice;
			// A cancelled dialog returns before the progress overlay starts, so there is nothing
			// to stop and the dictionaries are left as they are until the next run replaces them.
			if (!attachDrive)
			{
				return;
			}
			if (_progress != null)
			{
				_progress.Start(string.Format(SR.ProgressAddDrivesTitleFormat, project.Name));
				_progress.ThrowIfCancellationRequested();
			}
			IList<INetworkScanDrive> drives = discoveryConfiguration.DiscoveredDrives;
			Command addDrivesCommand = _commandManager.GetCommandByName("AddDrivesToProjectCommand");
			// The discovered drives list is passed as the parameter, and this command is the
			// sender, so the add command knows where the request came from.
			CommandContext addContext = new CommandContext("ScanAndAddDrivesCommand", this, drives);
			addDrivesCommand.Execute(addContext);
			// Reassignments are applied only after the add command has returned, and the same task
			// stops the overlay started above and clears the per-run dictionaries.
			Task task = new Task(delegate
			{
				if (Thread.CurrentThread.Name == null)
				{
					Thread.CurrentThread.Name = "ScanAndAddDrivesCommand";
				}
				foreach (KeyValuePair<IDrive, ConnectionSettings> item in _addressReassignments)
				{
					item.Key.ConnectionSettings = item.Value;
				}
				if (_progress != null)
				{
					_progress.Stop();
				}
				_serialNumbersInProject = null;
				_devicesByAddress = null;
				_addressReassignments = null;
			});
			task.Start();
		}

		private void CheckDevice(object sender, DeviceCheckEventArgs args)
		{
			// Devices that are not scan drives, are unreachable, already ignored, in bootloader,
			// or report no serial number are marked ignored and skipped.
			if (!(args.Device is INetworkScanDrive drive) || drive.IsUnreachable || drive.Ignore || drive.InBootloader || !drive.SerialNumber.HasValue)
			{
				args.Device.Ignore = true;
				return;
			}
			ulong serialNumber = drive.SerialNumber.Value;
			// A serial number already in the project makes the device unselectable; the rest of
			// this branch only decides which status text to show and whether to move the existing
			// drive.
			if (_serialNumbersInProject.ContainsKey(serialNumber))
			{
				args.Device.IsSelectable = false;
				args.Device.IsSelected = false;
				// An address is moved only when the serial maps to a single project drive, so
				// duplicates within the project are never reassigned.
				if (_serialNumbersInProject[serialNumber].Count == 1)
				{
					IDrive existingDrive = _serialNumbersInProject[serialNumber][0];
					ConnectionSettings cs = new ConnectionSettings(drive.Address, drive.BaudRate);
					// The existing drive must be offline, have settings that differ from the found
					// address and baud rate, and be on the same kind of link (IP or not IP) as the
					// discovered device.
					if (existingDrive.OnlineState == OnlineState.Offline && existingDrive.ConnectionSettings != null && !existingDrive.ConnectionSettings.Equals(cs) && existingDrive.ConnectionSettings.Address.IsIPAddress == drive.Address.IsIPAddress)
					{
						// Removing any earlier entry first lets a later report of the same drive
						// replace the earlier one; if the checks below fail, the drive ends up
						// with no reassignment.
						if (_addressReassignments.ContainsKey(existingDrive))
						{
							_addressReassignments.Remove(existingDrive);
						}
						// The discovered derivative and drive type must map to the same device
						// type as the project drive, ignoring version.
						if (Classifier.EqualsIgnoreVersion(_deviceManager.GetSupportedDevice(drive.CommsDiscoveredDrive.Derivative, drive.CommsDiscoveredDrive.DriveType), existingDrive.Classifier))
						{
							bool isDipModule = false;
							string existingAddress = existingDrive.ConnectionSettings.Address.PrimaryAddress;
							if (drive.Address.IsIPAddress)
							{
								// If the project drive's IP matches an option module that was
								// discovered through DIP, the drive is still reachable at its old
								// address through that module, so it is not moved and falls
								// through to the already-in-project text.
								foreach (IOptionNode option in drive.CommsDiscoveredDrive.OptionModules)
								{
									if (option.DiscoveredViaDIP && option.InterfaceAddress != null && option.InterfaceAddress.PrimaryAddressAsString == existingAddress)
									{
										isDipModule = true;
										break;
									}
								}
								if (!isDipModule)
								{
									args.StatusText = string.Format(SR.DriveAddressChanged, existingDrive.ConnectionSettings.Address.IPAddress);
									_addressReassignments.Add(existingDrive, cs);
									return;
								}
							}
							else
							{
								// Comparing addresses without the slot part shows whether only the
								// baud rate differs, which selects the status text; either way the
								// new settings are recorded.
								if (cs.Address.DisplayStringNoSlot == existingDrive.ConnectionSettings.Address.DisplayStringNoSlot)
								{
									args.StatusText = string.Format(SR.DriveBaudRateChanged, existingDrive.ConnectionSettings.BaudRate);
								}
								else
								{
									args.StatusText = string.Format(SR.DriveAddressChanged, existingDrive.ConnectionSettings.Address.DisplayStringNoSlot);
								}
								_addressReassignments.Add(existingDrive, cs);
								return;
							}
						}
					}
				}
				args.StatusText = SR.DriveAlreadyInProject;
			}
			else
			{
				// A device whose serial number is new and whose address no project drive uses is
				// left selectable with no status.
				if (!_devicesByAddress.ContainsKey(drive.Address))
				{
					return;
				}
				IClassifier deviceClassifier = _deviceManager.GetSupportedDevice(drive.CommsDiscoveredDrive.Derivative, drive.CommsDiscoveredDrive.DriveType);
				// An address clash with a drive type the device manager does not support makes the
				// scanner ignore the device.
				if (deviceClassifier == null)
				{
					args.Ignore = true;
				}
				else if (_devicesByAddress[drive.Address].Any((IDrive d) => Classifier.EqualsIgnoreVersion(deviceClassifier, d.Classifier)))
				{
					args.Device.IsSelectable = false;
					args.Device.IsSelected = false;
				}
			}
		}
	}
}
