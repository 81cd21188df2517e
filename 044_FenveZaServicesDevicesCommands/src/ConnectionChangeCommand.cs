/*
 * Exports a drive command that appears only when a handler registered under its Name exists for
 * the device, and is enabled only while the device is online. Execution runs that handler inside a
 * telemetry child action.
 */
using System;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.Devices.Commands.Strings;
using FenveZa.Setup.Telemetry;

namespace FenveZa.Services.Devices.Commands;

[ExportCommand]
public class ConnectionChangeCommand : DeviceControlCommand
{
	[Import]
	private IDeviceCommandHandlerService _commandHandlerService;

	public override int SortIndex => 100;

	public ConnectionChangeCommand()
		: base(SR.ConnectionChangeCommand_Title, "ConnectionChangeCommand", typeof(DeviceControlCommand), SR.ConnectionChangeCommand_Tooltip)
	{
		base.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/UpdateNetworkConnection.png");
	}

	protected override bool OnIsAvailable(CommandContext commandContext)
	{
		// Here the handler lookup is part of availability, so a drive without a handler hides the
		// command instead of showing it disabled.
		if (commandContext.Parameter is IDevice device && device.Type == DeviceType.Drive && GetHandler(device) != null)
		{
			return true;
		}
		return false;
	}

	protected override bool OnCanExecute(CommandContext commandContext)
	{
		bool result = false;
		// Only the online state decides here. The device type and the handler are not checked
		// again.
		if (commandContext.Parameter is IDevice device)
		{
			result = device.OnlineState.Equals(OnlineState.Online);
		}
		return result;
	}

	protected override void OnExecute(CommandContext commandContext)
	{
		using (TelemetryProvider.StartChildAction("Changing Connection Settings", TelemetryProvider.Operations.DeviceOperationDefault))
		{
			IDevice device = commandContext.Parameter as IDevice;
			GetHandler(device).Execute(device);
		}
	}

	private IDeviceCommandHandler GetHandler(IDevice device)
	{
		return _commandHandlerService.GetHandler(device, base.Name);
	}
}
