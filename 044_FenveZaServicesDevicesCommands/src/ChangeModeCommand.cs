/*
 * Exports a device-control command that is offered for drive devices and hands the real work to a
 * handler that IDeviceCommandHandlerService looks up by the command's Name. Availability checks
 * only the device type. CanExecute also needs a handler and defers to that handler's CanExecute.
 * Execution writes the device's mode and region to telemetry before and after the handler runs,
 * all inside one child trace action.
 */
using System;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Utils;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.Devices.Commands.Strings;
using FenveZa.Setup.Telemetry;

namespace FenveZa.Services.Devices.Commands;

[ExportCommand]
public class ChangeModeCommand : DeviceControlCommand
{
	[Import(typeof(IDeviceCommandHandlerService))]
	private IDeviceCommandHandlerService _commandHandlerService;

	public override int SortIndex => 300;

	public ChangeModeCommand()
		: base(SR.ChangeModeCommand_Title, "ChangeDeviceModeCommand", typeof(DeviceControlCommand), SR.ChangeModeCommand_ToolTip)
	{
		base.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/ChangeModeCommand.png");
	}

	protected override bool OnIsAvailable(CommandContext commandContext)
	{
		// No handler is needed here, so a drive without a handler still shows the command, and
		// OnCanExecute disables it.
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
		using ITelemetryTraceAction telemetryTraceAction = TelemetryProvider.StartChildAction("Changing Mode", TelemetryProvider.Operations.DeviceOperationDefault);
		IDevice device = commandContext.Parameter as IDevice;
		TelemetryProvider.ReportMode(telemetryTraceAction, device, "BeforeMode");
		TelemetryProvider.ReportRegion(telemetryTraceAction, device, "BeforeRegion");
		// The handler is looked up again at execution time. If none is found, the user sees an
		// error dialog and no exception is thrown.
		IDeviceCommandHandler handler = _commandHandlerService.GetHandler(device, base.Name);
		if (handler != null)
		{
			handler.Execute(device);
		}
		else
		{
			MessageDialog.Error(string.Format(SR.NoCommandHandlerException, base.Name), SR.NoCommandHandlerExceptionTitle);
		}
		// The after values are reported whether or not a handler ran.
		TelemetryProvider.ReportMode(telemetryTraceAction, device, "AfterMode");
		TelemetryProvider.ReportRegion(telemetryTraceAction, device, "AfterRegion");
	}
}
