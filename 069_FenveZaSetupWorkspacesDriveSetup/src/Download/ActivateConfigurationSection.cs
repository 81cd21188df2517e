/*
 * Offers a save step for a drive that is already online. One command runs three steps in a fixed
 * order: it re-enables the drive if the active monitor had disabled it and Enable is set, then
 * saves the drive's configuration, then resets the drive if Reset is set. Each failure is only
 * logged as a warning, so a failed step does not stop the steps after it.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Setup.Services.Devices.Monitors;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Download
{
	public class ActivateConfigurationSection : ToolSectionBase
	{
		private bool _reset;
		private bool _enable;

		public bool Reset
		{
			get { return _reset; }
			set
			{
				if (value == _reset) return;
				_reset = value;
				OnPropertyChanged();
			}
		}

		public bool Enable
		{
			get { return _enable; }
			set
			{
				if (value == _enable) return;
				_enable = value;
				OnPropertyChanged();
			}
		}

		public ICommand SaveCommand { get; }

		public override object Header => SR.ActivateConfigurationSection_Header;

		/// <summary>
		/// DownloadTool inserts sections in ascending Index order, and 100 is the lowest value it
		/// uses, so this section comes first.
		/// </summary>
		public override int Index => 100;

		public DriveActiveMonitor DriveActiveMonitor { get; }

		public ActivateConfigurationSection(IToolInfo parentToolInfo)
			: base(parentToolInfo)
		{
			// This is null when the drive has no DriveActiveMonitor, and TrySetDriveActive then
			// skips re-enabling.
			DriveActiveMonitor = parentToolInfo.WorkspaceDrive.Monitors.OfType<DriveActiveMonitor>().FirstOrDefault();
			Enable = true;
			SaveCommand = new DelegateCommand(() =>
			{
				TrySetDriveActive();
				TrySave();
				TryReset();
			});
		}

		private void TrySetDriveActive()
		{
			if (DriveActiveMonitor != null && DriveActiveMonitor.MonitorDisabledDrive && Enable)
			{
				if (!DriveActiveMonitor.EnableDrive())
				{
					Logger.Warn("Failed to re-enable the drive.");
				}
			}
		}

		private void TrySave()
		{
			if (!ParentToolInfo.WorkspaceDrive.Save(silent: false))
			{
				Logger.Warn("Failed to Save(silent:false)");
			}
		}

		private void TryReset()
		{
			if (Reset)
			{
				if (!ParentToolInfo.WorkspaceDrive.Reset(silent: false))
				{
					Logger.Warn("Failed to Reset(silent:false)");
				}
			}
		}
	}
}
