/*
 * Hosts the download tool view. It keeps the ordered list of sections shown for the drive and
 * warns when an EtherCAT option in the drive's slots has low firmware. Sections are rebuilt when
 * the view is created, on each online-state change and on each focus. An online drive gets the
 * activate section and an offline one the download section; the backup section is always added. On
 * the final tool, an export section is added when the device contains EtherCAT. When the device
 * changes, slot handlers move from the old device to the new one, and slot or firmware changes
 * rerun the firmware check on the owning drive.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Setup.Controls.Devices;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Controls;
using FenveZa.Slots;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Download
{
	public partial class DownloadTool : ToolUserControl
	{
		/// <summary>
		/// A firmware version below this value, other than 0, sets LowEtherCATVersion.
		/// </summary>
		private const int RecommendedEtherCATVersion = 1120000;
		private const int EtherCATOptionClassifier = 65967;
		private const int EtherCATSlaveDS402Classifier = 65971;

		private bool _lowEtherCatVersion;

		/// <summary>
		/// This is true only when ToolInfo is a FinaliseToolInfo, and only then can the export
		/// section appear.
		/// </summary>
		private bool IsFinalTool => ToolInfo is Finalise.FinaliseToolInfo;

		public bool LowEtherCATVersion
		{
			get { return _lowEtherCatVersion; }
			set
			{
				if (value == _lowEtherCatVersion) return;
				_lowEtherCatVersion = value;
				OnPropertyChanged();
			}
		}

		protected override System.Threading.Tasks.Task OnDeviceChanged(IDevice oldDevice, IDevice newDevice)
		{
			if (oldDevice != null)
			{
				// The old slots are unhooked so that a replaced device no longer triggers firmware
				// checks.
				foreach (var slot in oldDevice.Slots)
				{
					slot.PropertyChanged -= Slot_PropertyChanged;
				}
			}

			if (newDevice != null)
			{
				// The check runs before the new slots are hooked, so the warning reflects the new
				// device at once.
				CheckForEtherCATAndFirmware(newDevice);
				foreach (var slot in newDevice.Slots)
				{
					slot.PropertyChanged += Slot_PropertyChanged;
				}
			}

			return base.OnDeviceChanged(oldDevice, newDevice);
		}

		private void CheckForEtherCATAndFirmware(IDevice device)
		{
			if (device != null)
			{
				bool foundEthercatDevice = false;
				bool foundLow = false;
				foreach (var slot in device.Slots)
				{
					if (slot.Device != null && IsEtherCAT(slot.Device))
					{
						foundEthercatDevice = true;
						// The handler is removed before it is added, which keeps one handler per
						// device, because this check runs again on every slot or firmware change.
						slot.Device.PropertyChanged -= EtherCatDeviceOnPropertyChanged;
						// A version of 0 is skipped. Example: with two EtherCAT slots at 1100000
						// and 1130000, the first sets foundLow, and the second keeps the flag true
						// through the else branch.
						if (slot.Device.FirmwareVersion < RecommendedEtherCATVersion && slot.Device.FirmwareVersion != 0)
						{
							LowEtherCATVersion = true;
							foundLow = true;
						}
						else
						{
							LowEtherCATVersion = foundLow;
						}

						slot.Device.PropertyChanged += EtherCatDeviceOnPropertyChanged;
					}
				}

				// When there is no EtherCAT slot at all, any earlier warning is cleared.
				if (!foundEthercatDevice)
				{
					LowEtherCATVersion = false;
				}
			}
		}

		private bool IsEtherCAT(IDevice slotDevice)
		{
			return Products.IsOneOf(slotDevice.Classifier, EtherCATOptionClassifier) || Products.IsOneOf(slotDevice.Classifier, EtherCATSlaveDS402Classifier);
		}

		private void EtherCatDeviceOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (sender is IDevice slotDevice)
			{
				if (e.PropertyName == nameof(slotDevice.FirmwareVersion))
				{
					// The firmware change is raised by the option device, so the check reruns on
					// the drive that owns it.
					var parent = DeviceControlsHelper.GetOptionParentDrive(slotDevice);
					if (parent != null)
					{
						CheckForEtherCATAndFirmware(parent);
					}
				}
			}
		}

		private void Slot_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (sender is ISlot slot)
			{
				if (e.PropertyName == nameof(slot.Device))
				{
					// A change of the device in a slot reruns the check on the slot's parent
					// device.
					if (slot.ParentDevice != null)
					{
						CheckForEtherCATAndFirmware(slot.ParentDevice);
					}
				}
			}
		}

		public ObservableCollection<IToolSection> Sections { get; } = new ObservableCollection<IToolSection>();


		public DownloadTool(IToolInfo info) : base(info, null)
		{
			InitializeComponent();
			RebuildSections();
		}

		private void RebuildSections()
		{
			// New section instances are created on every rebuild, so their option values return to
			// their constructor defaults.
			Sections.Clear();

			if (IsOnline)
			{
				Insert(new ActivateConfigurationSection(ToolInfo));
			}
			else
			{
				Insert(new DownloadConfigurationSection(ToolInfo));
			}

			Insert(new BackupConfigurationSection(ToolInfo));

			if (IsFinalTool)
			{
				if (ToolInfo.WorkspaceDrive?.Device?.ContainsEtherCAT() == true)
				{
					Insert(new ExportStartupListSection(ToolInfo));
				}
			}
		}

		private void Insert(IToolSection section)
		{
			// The loop finds the first section with a larger Index and inserts before it, so
			// sections with equal Index keep their insertion order. Example: inserting Index 2000
			// among sections with 100 and 2500 stops at 2500 and gives position 1.
			int index = 0;
			foreach (var existingSection in Sections)
			{
				if (existingSection.Index > section.Index)
				{
					break;
				}

				index++;
			}

			Sections.Insert(index, section);
		}

		protected override System.Threading.Tasks.Task OnOnlineStateChanged(object sender, FenveZa.Common.Devices.OnlineState state)
		{
			RebuildSections();
			return base.OnOnlineStateChanged(sender, state);
		}

		public void StartDownload()
		{
			// When there is no download section, as after a rebuild for an online drive, nothing
			// runs.
			var downloadSection = Sections.FirstOrDefault(s => s is DownloadConfigurationSection) as DownloadConfigurationSection;
			downloadSection?.DownloadCommand.Execute(null);
		}

		public override void OnControlFocus()
		{
			RebuildSections();
			base.OnControlFocus();
		}
	}
}
