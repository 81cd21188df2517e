/*
 * Exports the default command for drives. It is shown for any drive and enabled only when a
 * handler registered under its Name exists and reports that it can execute. Execution checks the
 * drive type again, runs the handler inside a telemetry child action, and shows an error dialog
 * when no handler is found.
 */
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.Devices.Commands.Strings;
using FenveZa.Setup.Telemetry;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.ActivityShell.Application.Services.Messages;

namespace FenveZa.Services.Devices.Commands;

[ExportCommand]
public class DefaultDriveCommand : DeviceControlCommand
{
	[Import]
	private IDeviceCommandHandlerService _commandHandlerService;

	/// <summary>
	/// DefaultOptionCommand uses the same sort index and title. The two are told apart by device
	/// type in their availability checks.
	/// </summary>
	public override int SortIndex => 200;

	public DefaultDriveCommand()
		: base(SR.DefaultCommand_Title, "DefaultDriveCommand", typeof(DeviceControlCommand), SR.DefaultCommand_ToolTip)
	{
		base.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/DefaultDeviceCommand.png");
	}

	protected override bool OnIsAvailable(CommandContext commandContext)
	{
		if (commandContext.Parameter is IDevice { Type: DeviceType.Drive })
		{
			return true;
		}
		return false;
	}

	protected override bool OnCanExecute(CommandContext commandContext)
	{
		if (commandContext.Parameter is IDevice device && device.Type == DeviceType.Drive)
		{
			IDeviceCommandHandler handler = _commandHandlerService.GetHandler(device, base.Name);
			if (handler != null)
			{
				return handler.CanExecute(device);
			}
		}
		return false;
	}

	protected override void OnExecute(CommandContext commandContext)
	{
		using ITelemetryTraceAction telemetryTraceAction = TelemetryProvider.StartChildAction("Defaulting Drive", TelemetryProvider.Operations.DeviceOperationDefault);
		// If the parameter is not a drive, execution does nothing beyond starting and ending the
		// telemetry action.
		if (commandContext.Parameter is IDevice device && device.Type == DeviceType.Drive)
		{
			IDeviceCommandHandler handler = _commandHandlerService.GetHandler(device, base.Name);
			if (handler != null)
			{
				handler.Execute(device);
			}
			else
			{
				MessageDialog.Error(string.Format(SR.NoCommandHandlerException, base.Name), SR.NoCommandHandlerExceptionTitle);
			}
		}
	}
}
