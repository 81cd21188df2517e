/*
 * Performs the save for NvRamSaveCommand. An online device saves its own values with write
 * enabled. An offline device is mapped to a connected drive through the finder, and that drive is
 * saved instead. Failures are reported through RaiseExecutionFailed.
 */
using System;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Devices;
using FenveZa.Devices;
using FenveZa.Services.Devices.Commands.Strings;

namespace FenveZa.Services.Devices.Commands;

internal class NvSaveExecutor : CommandExecutor
{
	private readonly Lazy<IConnectedDriveFinder> _connectedDriveFinder;

	public NvSaveExecutor(string displayText, CommandContext context, Lazy<IConnectedDriveFinder> connectedDriveFinder)
		: base(displayText, SR.NvSaveCommand_Title, context)
	{
		_connectedDriveFinder = connectedDriveFinder;
	}

	internal override void Execute()
	{
		IDevice device = GetDevice(base.Context.Parameter);
		if (device != null)
		{
			if (device.OnlineState.Equals(OnlineState.Online))
			{
				device.SaveToValueProvider(write: true);
			}
			else
			{
				OfflineExecution(device);
			}
		}
	}

	private void OfflineExecution(IDevice device)
	{
		// Without an imported finder, the offline save does nothing and raises no failure.
		if (_connectedDriveFinder == null)
		{
			return;
		}
		IDevice iDevice = _connectedDriveFinder.Value.FindConnectedDrive(device);
		if (iDevice == null)
		{
			RaiseExecutionFailed("Connected drive not found");
			return;
		}
		if (iDevice.ConfigurationState == ConfigurationState.Configured)
		{
			iDevice.SaveToValueProvider(write: true);
		}
		else
		{
			RaiseExecutionFailed("No comms");
		}
		// Runs after both the save and the "No comms" branch, so the found drive is disposed in
		// either case.
		iDevice.Dispose();
	}
}
