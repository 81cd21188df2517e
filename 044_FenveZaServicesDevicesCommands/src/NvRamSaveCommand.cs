/*
 * Exports a save command for drives. It opens a CommandInProgressDialog that runs an
 * NvSaveExecutor with a do-not-remove-power warning, inside a telemetry save action. The command
 * is shown for any drive that GetDevice resolves, and enabled only for online devices that
 * IsHeliumUnderVoltage does not flag.
 */
using System;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices.Commands.Strings;
using FenveZa.Services.Devices.Commands.UI;
using FenveZa.Setup.Telemetry;

namespace FenveZa.Services.Devices.Commands;

[ExportCommand]
public class NvRamSaveCommand : DeviceControlCommand
{
	private const int NoSecProgressDialogOpen = 2;

	/// <summary>
	/// AllowDefault lets composition succeed without an IConnectedDriveFinder export. In that case
	/// the executor skips offline saves.
	/// </summary>
	[Import(AllowDefault = true)]
	private Lazy<IConnectedDriveFinder> _connectedDriveFinder;

	public override int SortIndex => 600;

	public NvRamSaveCommand()
		: base(SR.NvSaveCommand_Title, "NVRamSaveCommand", typeof(DeviceControlCommand), SR.NVSaveCommand_ToolTip)
	{
		base.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/NVRamSaveCommand.png");
	}

	protected override bool OnIsAvailable(CommandContext commandContext)
	{
		IDevice device = DeviceControlCommand.GetDevice(commandContext.Parameter);
		if (device != null && device.Type == DeviceType.Drive)
		{
			return true;
		}
		return false;
	}

	protected override bool OnCanExecute(CommandContext commandContext)
	{
		IDevice device = DeviceControlCommand.GetDevice(commandContext.Parameter);
		// Offline devices are disabled here, even though NvSaveExecutor has an offline path.
		if (device != null && device.OnlineState.Equals(OnlineState.Online))
		{
			return !device.IsHeliumUnderVoltage();
		}
		return false;
	}

	protected override void OnExecute(CommandContext commandContext)
	{
		using (TelemetryProvider.StartChildAction("NVSave", TelemetryProvider.Operations.DeviceOperationSave))
		{
			new CommandInProgressDialog(commandContext.Parameter as IDevice, new NvSaveExecutor(SR.NVSaveTextCommand, commandContext, _connectedDriveFinder)
			{
				WarningText = SR.DoNotRemovePower
			}, GetNoSecProgressDialogOpen(commandContext));
		}
	}

	/// <summary>
	/// Passed as the dialog's third argument: 6 when the device's values come from an
	/// IFileValueProvider, otherwise 2.
	/// </summary>
	private static int GetNoSecProgressDialogOpen(CommandContext commandContext)
	{
		if (commandContext.Parameter is IDevice device && device.ValueProvider is IFileValueProvider)
		{
			return 6;
		}
		return 2;
	}
}
