/*
 * Builds the tree node for one drive. Its label combines the drive name with its comms address, a
 * state icon shows an online, tripped or comms-lost condition, and child nodes hold hardware,
 * tools, safety, listings and block diagrams. The constructor subscribes to the device's online,
 * property, configuration, slot and connection-settings events and turns on monitoring of the
 * DriveStatus parameter; Dispose undoes each of these. The CommsLost and IsTripped setters and the
 * online handler all recompute the icon through DetermineDriveState, while name and address
 * changes rebuild the label through SetText.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Virgo.Project.Drives.Strings;
using FenveZa.Virgo.Project.Drives.Visual.Hardware;
using FenveZa.Virgo.Project.Drives.Visual.Tools;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.ProjectActivity.Workspace.ViewModels;
using NLog;

namespace FenveZa.Virgo.Project.Drives.Visual
{
	public sealed class DriveVisualStructure : ActivityShell.UI.VisualStructure.VisualStructure
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

#pragma warning disable IDE1006 // Naming Styles

		[Import]
		private IDriveNameAdjuster _driveNameAdjuster;

		[Import]
		private Lazy<ICommsAddressDescriber> _commsAddressDescriber;

		[Import]
		private IProgressOverlay _progressOverlay;

#pragma warning restore IDE1006 // Naming Styles

		private IDevice _device;
		private IParameter _driveStatus;
		private bool _commsLost;
		private bool _isTripped;
		private ActivityShell.UI.VisualStructure.VisualStructure _safetyModuleVisualStructure;
		/// <summary>
		/// A good DriveStatus reading equal to this marks the drive as tripped, and any other good
		/// reading clears the trip.
		/// </summary>
		private const int DriveStatusTripValue = 9;

		public DriveVisualStructure(IDevice device)
		{
			// Imports must be satisfied first, because the progress overlay, name adjuster and
			// address describer are all used further down this constructor.
			IoC.SatisfyImports(this);

			// Falls back to the classifier's device name for the progress message when the display
			// name is null or empty.
			var driveName = string.IsNullOrEmpty(device?.DisplayName) ? device?.Classifier?.DeviceName : device.DisplayName;
			var openMessage = string.Format(SR.ProgressOpeningDriveFormat, driveName);
			_progressOverlay?.AppendProgressLine(openMessage);
			// Called before any event subscription, so stopping here leaves no handlers attached
			// to the device.
			_progressOverlay?.ThrowIfCancellationRequested();

			_device = device;
			DataObject = device;
			ImageUri = PackUriHelper.CreateAssemblyRelativeUri(@"\Images\Drive.png");
			DetermineDriveState();
			SetText();
			ToolTip = _device.Classifier.DeviceName;
			AddChildren();

			ForceCommandExecuteOnDoubleClick = true;
			
			_device.OnlineStateChanged += OnDeviceOnlineStateChanged;
			_device.PropertyChanged += OnDevicePropertyChanged;
			
			if (_device is IDrive drive)
			{
				_driveStatus = drive.Parameter("DriveStatus");
				if (_driveStatus != null)
				{
					// Monitoring keeps the parameter's Value updating and raising PropertyChanged;
					// Dispose turns it off with the same owner.
					_driveStatus.SetMonitoring(this, true);
					_driveStatus.PropertyChanged += OnDeviceStatusChange;
				}

				drive.ConfigurationStateChanged += OnDeviceConfigurationStateChanged;
				drive.SlotChanged += OnSlotChanged;
			}

			if (_device is IConnectionSettingsProvider settings)
			{
				settings.Settings.ConnectionSettingsChanged += OnSettingsCommsAddressChanged;
			}
		}

		public IDevice Device => _device;

		/// <summary>
		/// The setter acts only on a real change, so repeated identical configuration events don't
		/// recompute the icon.
		/// </summary>
		private bool CommsLost
		{
			get { return _commsLost; }
			set
			{
				if (_commsLost != value)
				{
					Logger.Trace($"Changing {nameof(CommsLost)} to {value}");
					_commsLost = value;
					DetermineDriveState();
				}
			}
		}

		private bool IsTripped
		{
			get { return _isTripped; }
			set
			{
				if (_isTripped != value)
				{
					Logger.Trace($"Changing {nameof(IsTripped)} to {value}");
					_isTripped = value;
					DetermineDriveState();
				}
			}
		}

		/// <summary>
		/// The Index values (10, 20, 30, 35 for safety, 50, 55) set the order of the children, and
		/// a group with no entries is not added.
		/// </summary>
		private void AddChildren()
		{
			InsertChild(
				new HardwareVisualStructure(_device)
				{
					Index = 10
				});

			var setupTools = new SetupToolsVisualStructure(_device)
			{
				Index = 20
			};

			if (setupTools.Any())
			{
				InsertChild(setupTools);
			}

			var diagnosticTools = new DiagnosticToolsVisualStructure(_device)
			{
				Index = 30
			};

			if (diagnosticTools.Any())
			{
				InsertChild(diagnosticTools);
			}

			UpdateSafetyOption();

			var basicStructureVisualListingAndBlockDiagrams = new ListingAndBlockDiagramsVisualStructure(_device, false)
			{
				Index = 50
			};

			if (basicStructureVisualListingAndBlockDiagrams.Any())
			{
				InsertChild(basicStructureVisualListingAndBlockDiagrams);
			}

			// The second listing structure, built with true, is created and inserted on the UI
			// dispatcher thread, and Invoke blocks until that is done.
			System.Windows.Application.Current.Dispatcher.Invoke(() =>
			{
				var listingAndBlockDiagramsVisualStructure = new ListingAndBlockDiagramsVisualStructure(_device, true)
				{
					Index = 55
				};

				if (listingAndBlockDiagramsVisualStructure.Any())
				{
					InsertChild(listingAndBlockDiagramsVisualStructure);
				}
			});

			// When the device is also a folder item, each child may supply extra visual structures
			// or edit this node directly.
			if (_device is CTItem folder)
			{
				foreach (var item in folder.Children)
				{
					if (item is ActivityShell.UI.VisualStructure.IVisualStructureProvider visualStructureProvider)
					{
						var visualStructure = visualStructureProvider.VisualStructures;
						if (visualStructure != null)
						{
							InsertChild(visualStructure);
						}
					}

					if (item is ActivityShell.UI.VisualStructure.IVisualStructureEditor visualStructureEditor)
					{
						visualStructureEditor.Edit(this);
					}
				}
			}
		}

		private void SetText()
		{
			var name = _driveNameAdjuster.GetNonEmptyDriveName(_device);
			var address = _commsAddressDescriber.Value.GetCommsAddressDescription(_device);
			var newText = string.Format("{0} ({1})", name, address);
			// When online, the linked offline drive's display name wins if it is non-empty. For
			// example, offline name "Axis1" with address description "X" gives "Axis1 (X)".
			if(_device.OnlineState == OnlineState.Online)
			{
				var actualDrive = _device as IDrive;
				if(actualDrive != null && actualDrive.OfflineDrive != null && !string.IsNullOrEmpty(actualDrive.OfflineDrive.DisplayName))
					newText = string.Format("{0} ({1})", actualDrive.OfflineDrive.DisplayName, address);
			}
			Text = newText;
			// Keeps the folder item's Name equal to the node text.
			if (_device is CTItem driveItem)
			{
				driveItem.Name = newText;
			}
		}

		public override void Dispose()
		{
			if (_device != null)
			{
				_device.OnlineStateChanged -= OnDeviceOnlineStateChanged;
				_device.PropertyChanged -= OnDevicePropertyChanged;

				if (_device is IDrive drive)
				{
					if (_driveStatus != null)
					{
						_driveStatus.SetMonitoring(this, false);
						_driveStatus.PropertyChanged -= OnDeviceStatusChange;
					}

					drive.ConfigurationStateChanged -= OnDeviceConfigurationStateChanged;
					drive.SlotChanged -= OnSlotChanged;
				}

				if (_device is IConnectionSettingsProvider settings)
				{
					settings.Settings.ConnectionSettingsChanged -= OnSettingsCommsAddressChanged;
				}

				// Clearing the references makes a second Dispose skip the unsubscription block.
				_device = null;
				_driveStatus = null;
			}

			base.Dispose();
		}

		private void OnDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// nameof(_device.DisplayName) yields just "DisplayName".
			if (e.PropertyName == nameof(_device.DisplayName))
			{
				SetText();
			}
		}

		private void OnDeviceStatusChange(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Value")
			{
				// Readings whose status isn't OK are ignored, which leaves the tripped flag as it
				// was.
				if (sender is IParameter parameter && parameter.Value.StatusOk)
				{
					IsTripped = parameter.Value.AsInt == DriveStatusTripValue;
				}
			}
		}

		private void OnDeviceOnlineStateChanged(object sender, OnlineState state)
		{
			// Online_Reference changes are ignored entirely, so the previous Active value and icon
			// stay in place.
			if(state == OnlineState.Online_Reference)
				return;

			Logger.Trace($"Online state changed to {state}");
			Active = state == OnlineState.Online;
			DetermineDriveState();
		}

		private void OnDeviceConfigurationStateChanged(ConfigurationState state)
		{
			CommsLost = (state == ConfigurationState.CommsLost);
		}

		private void DetermineDriveState()
		{
			Logger.Debug("Determining drive state icon and tooltip.");

			// Comms loss takes priority over a trip, and an inactive node shows no state icon or
			// tooltip.
			if (Active)
			{
				if (CommsLost)
				{
					StateIconUri = PackUriHelper.CreateAssemblyRelativeUri(@"\Images\DriveCommsLost.png");
					StateTooltip = SR.CommsErrorStatusTooltip;
					Logger.Debug("Changed drive state icon to Comms Lost.");
				}
				else if (IsTripped)
				{
					StateIconUri = PackUriHelper.CreateAssemblyRelativeUri(@"\Images\DriveTripped.png");
					StateTooltip = SR.DriveStatusTrippedTooltip;
					Logger.Debug("Changed drive state icon to Tripped.");
				}
				else
				{
					StateIconUri = PackUriHelper.CreateAssemblyRelativeUri(@"\Images\DriveOnlineHealthy.png");
					StateTooltip = SR.DriveStatusOnlineTooltip;
					Logger.Debug("Changed drive state icon to Online.");
				}
			}
			else
			{
				StateIconUri = null;
				StateTooltip = null;
				Logger.Debug("Changed drive state icon to None.");
			}
		}

		private void OnSettingsCommsAddressChanged(object sender, EventArgs e)
		{
			SetText();
		}

		private void OnSlotChanged(object sender, FenveZa.Devices.SlotChangedEventArgs slotChangedEventArgs)
		{
			UpdateSafetyOption();
		}

		private void UpdateSafetyOption()
		{
			// Slot changes may arrive on another thread, so the method re-enters itself on the UI
			// dispatcher before it touches the children.
			if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
			{
				System.Windows.Application.Current.Dispatcher.Invoke(UpdateSafetyOption);
				return;
			}

			// A safety module is recognised by its slot device having classifier family value 500.
			var safetyModuleSlot = _device.Slots.FirstOrDefault(s => s.Device?.Classifier.Family.Value == 500);

			// Adds the safety group once when a module appears, and removes and disposes it when
			// the module disappears. If the group for a module has no entries, the field goes back
			// to null, so the next slot change tries again.
			if (_safetyModuleVisualStructure == null && safetyModuleSlot != null)
			{
				_safetyModuleVisualStructure = new SafetyToolsVisualStructure(safetyModuleSlot.Device)
				{
					Index = 35
				};

				if (_safetyModuleVisualStructure.Count > 0)
				{
					InsertChild(_safetyModuleVisualStructure);
				}
				else
				{
					_safetyModuleVisualStructure = null;
				}
			}
			else if (_safetyModuleVisualStructure != null && safetyModuleSlot == null)
			{
				Remove(_safetyModuleVisualStructure);
				_safetyModuleVisualStructure.Dispose();
				_safetyModuleVisualStructure = null;
			}
		}
	}
}
