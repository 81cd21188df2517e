/*
 * Abstract base for a unit of work that a progress dialog runs. It carries the command context,
 * the display and title texts, an optional warning and a device manager resolved from IoC at
 * construction. Subclasses implement Execute and report problems through RaiseExecutionFailed.
 */
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.Devices;

namespace FenveZa.Services.Devices.Commands;

public delegate void ExecutionFailed(string failureText);

internal abstract class CommandExecutor
{
	public CommandContext Context { get; private set; }

	public string Title { get; private set; }

	public string DisplayText { get; private set; }

	public string WarningText { get; set; }

	protected IDeviceManager DeviceManager { get; private set; }

	public event ExecutionFailed ExecutionFailed;

	public bool HasExecutionFailed { get; private set; }

	protected CommandExecutor(string displayText, CommandContext context)
	{
		DisplayText = displayText;
		Context = context;
		Title = displayText;
		DeviceManager = IoC.GetInstance<IDeviceManager>();
	}

	/// <summary>
	/// The other constructor uses displayText as the title; this one lets the two differ.
	/// </summary>
	protected CommandExecutor(string displayText, string title, CommandContext context)
	{
		DisplayText = displayText;
		Context = context;
		Title = title;
		DeviceManager = IoC.GetInstance<IDeviceManager>();
	}

	internal abstract void Execute();

	protected void RaiseExecutionFailed(string failureText)
	{
		// This is set before subscribers are notified, so they see true. Nothing in this class
		// resets it.
		HasExecutionFailed = true;
		if (this.ExecutionFailed != null)
		{
			this.ExecutionFailed(failureText);
		}
	}

	protected static IDevice GetDevice(object parameter)
	{
		if (parameter is IDevice result)
		{
			return result;
		}
		if (parameter is VisualStructure visualStructure)
		{
			return visualStructure.DataObject as IDevice;
		}
		return null;
	}
}
