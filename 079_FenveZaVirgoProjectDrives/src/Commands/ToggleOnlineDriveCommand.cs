/*
 * Provides a checkable toggle that takes a single drive online or offline and keeps the check
 * state in line with the drive's current state. OnCanExecute reads the drive from the Tag of the
 * checkable parameter, sets IsChecked on the command and on the parameter from whether it is
 * Online, and marks the parameter handled. OnExecute reads the same Tag and asks the online
 * manager either to go online, when the drive is in any state other than Online, or to go offline.
 * Each direction is recorded as a telemetry child action that carries the drive's connection
 * settings.
 */
using System.ComponentModel.Composition;
using QuaneniaSoftware.Windows.Controls.Ribbon.Input;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Setup.Telemetry;
using FenveZa.UICommon.WPFCustomControls;
using FenveZa.Virgo.Project.Drives.Strings;
using FenveZa.Virgo.ProjectActivity.Constants;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using NLog;

namespace FenveZa.Virgo.Project.Drives.Commands
{
	[ExportCommand("Project")]
	public class ToggleOnlineDriveCommand : DeviceControlCommand
	{
		private const string COMMAND_ID = "Project.ToggleOnlineDriveCommand";

		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		[Import]
		private IOnlineManager _onlineManager;

		public override int SortIndex => 10;

		public ToggleOnlineDriveCommand()
			: base(SR.OnlineToggleCmdTitle, "Project.ToggleOnlineDriveCommand", typeof(DeviceControlCommand), SR.OnlineToggleCmdTooltip)
		{
			base.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/DriveOnline.png");
			base.IsCheckable = true;
		}

		protected override bool OnIsAvailable(CommandContext commandContext)
		{
			// The command is hidden where the context is the project tree.
			return commandContext.Context != ProjectIds.ProjectTreeCommandContext;
		}

		protected override bool OnCanExecute(CommandContext commandContext)
		{
			if (commandContext == null || !(commandContext.Parameter is ICheckableCommandParameter))
			{
				return false;
			}
			ICheckableCommandParameter checkableParameter = commandContext.Parameter as ICheckableCommandParameter;
			if (checkableParameter.Tag is IDrive device)
			{
				// Running the enable check also refreshes the toggle state, so the check mark
				// follows the drive's online state each time the UI asks whether it can execute.
				base.IsChecked = device.OnlineState == OnlineState.Online;
				checkableParameter.IsChecked = base.IsChecked;
				checkableParameter.Handled = true;
				return true;
			}
			return false;
		}

		protected override void OnExecute(CommandContext commandContext)
		{
			if (commandContext == null || !(commandContext.Parameter is ICheckableCommandParameter))
			{
				return;
			}
			IDrive parameterDevice = (commandContext.Parameter as ICheckableCommandParameter).Tag as IDrive;
			if (parameterDevice == null)
			{
				Logger.Warn("Cannot go online because current drive cannot be determined from command context or project.");
				return;
			}
			Logger.Info("Executing command for '{0}'", parameterDevice.DisplayName);
			// Any state other than Online is treated as offline, so the toggle asks to go online
			// without checking for a mismatch.
			if (parameterDevice.OnlineState != OnlineState.Online)
			{
				using (ITelemetryTraceAction evt = TelemetryProvider.StartChildAction("Go Online", TelemetryProvider.Operations.CommsOperationGoOnline))
				{
					TelemetryProvider.ReportConnectionSettings(evt, parameterDevice);
					_onlineManager.SetDriveOnline(parameterDevice, MismatchBehaviour.DoNotCheckForMismatch, DriveOnlineOptions.None);
					// Returning inside the using still disposes the telemetry action, which ends
					// it before the offline path is reached.
					return;
				}
			}
			using (ITelemetryTraceAction evt2 = TelemetryProvider.StartChildAction("Go Offline", TelemetryProvider.Operations.CommsOperationGoOffline))
			{
				TelemetryProvider.ReportConnectionSettings(evt2, parameterDevice);
				// The wait cursor stays on until SetDriveOffline returns, and the telemetry action
				// ends after that.
				using (new WaitCursor())
				{
					_onlineManager.SetDriveOffline(parameterDevice, DriveOfflineOptions.DriveCommsTimeOutCondition);
				}
			}
		}
	}
}
