/*
 * Exports the default command for option devices. It is always available and enabled for two
 * listed classifiers. Other options depend on a visible ModuleDefault parameter in the parent
 * drive's module menu for the option's slot. Execution asks the user to confirm, defaults the
 * device in its own region, and on success has the parent drive save to its value provider.
 */
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices.Commands.Strings;
using FenveZa.Setup.Telemetry;
using NLog;
using System.Linq;
using System.Windows;

namespace FenveZa.Services.Devices.Commands;

[ExportCommand]
public class DefaultOptionCommand : DeviceControlCommand
{
	/// <summary>
	/// Compared with the SetupProgramStatus value. Any other value read with an OK status switches
	/// UserHasCancelled to the ParamsAndProgram confirmation.
	/// </summary>
	private const int MciProgramStatusNone = 0;

	private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

	public override int SortIndex => 200;

	public DefaultOptionCommand()
		: base(SR.DefaultCommand_Title, "DefaultOptionCommand", typeof(DeviceControlCommand), SR.DefaultCommand_ToolTip)
	{
		base.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/DefaultDeviceCommand.png");
	}

	protected override bool OnIsAvailable(CommandContext commandContext)
	{
		bool result = false;
		IDevice device = DeviceControlCommand.GetDevice(commandContext.Parameter);
		if (device?.Classifier != null && device.Type == DeviceType.Option)
		{
			if (Products.IsOneOf(device.Classifier, 65840, 65844))
			{
				result = true;
			}
			else
			{
				IDrive parentDrive = (device as IOption)?.ParentDrive;
				// Module menus are matched by slot number. An option with no parent drive, no
				// matching menu or no ModuleDefault parameter is therefore unavailable.
				IMenu menu = parentDrive?.Menus.FirstOrDefault((IMenu m) => m.Type == MenuSubType.Module && m.SlotNumber == device.SlotNumber);
				IParameter parameter = menu?.Parameter("ModuleDefault");
				result = parameter != null && parameter.Visible;
			}
		}
		return result;
	}

	protected override bool OnCanExecute(CommandContext commandContext)
	{
		bool result = false;
		IDevice device = DeviceControlCommand.GetDevice(commandContext.Parameter);
		if (device?.Classifier != null && device.Type == DeviceType.Option)
		{
			IDrive parentDrive = (device as IOption)?.ParentDrive;
			// A missing parent drive does not count as offline.
			bool parentDriveOffline = parentDrive != null && parentDrive.OnlineState.Equals(OnlineState.Offline);
			if (Products.IsOneOf(device.Classifier, 65840, 65844))
			{
				result = true;
			}
			else if (Products.IsOneOf(device.Classifier, 65856) && parentDriveOffline)
			{
				// For this classifier, an offline parent drive disables the command outright and
				// skips the ModuleDefault check. When the parent drive is online, the check below
				// applies.
				result = false;
			}
			else
			{
				IMenu menu = parentDrive?.Menus.FirstOrDefault((IMenu m) => m.Type == MenuSubType.Module && m.SlotNumber == device.SlotNumber);
				IParameter parameter = menu?.Parameter("ModuleDefault");
				result = parameter != null && parameter.Visible;
			}
		}
		return result;
	}

	protected override void OnExecute(CommandContext commandContext)
	{
		using (TelemetryProvider.StartChildAction("Defaulting Option", TelemetryProvider.Operations.DeviceOperationDefault))
		{
			IDevice device = DeviceControlCommand.GetDevice(commandContext.Parameter);
			if (device != null && device.Type == DeviceType.Option)
			{
				if (UserHasCancelled(device))
				{
					return;
				}
				// The parent drive is saved with write enabled only when Default reports success.
				// A device that is not an IOption is never saved here.
				bool defaulted = device.Default(device.Region);
				if (device is IOption option && defaulted)
				{
					option.ParentDrive?.SaveToValueProvider(write: true);
				}
			}
		}
	}

	/// <summary>
	/// Returns true only when the user answers No. For online devices of the listed classifiers,
	/// the program-aware question is asked only when SetupProgramStatus reads OK and differs from
	/// MciProgramStatusNone. Otherwise no dialog appears and defaulting goes ahead; a missing
	/// parameter is only logged. All other devices get the plain parameters question.
	/// </summary>
	private bool UserHasCancelled(IDevice device)
	{
		bool result = false;
		if (device.OnlineState == OnlineState.Online && Products.IsOneOf(device.Classifier, 65847, 65848, 65846, 65850, 65851, 65849))
		{
			IParameter parameter = device.Menu("SetUp")?.Parameter("SetupProgramStatus");
			if (parameter != null)
			{
				PValue value = parameter.GetValue();
				if (value.StatusOk && value.AsInt != MciProgramStatusNone)
				{
					result = MessageDialog.YesNo(SR.DefaultCommandParamsAndProgram_ConfirmQuestion, SR.DefaultCommand_Title, MessageBoxResult.Yes) == MessageBoxResult.No;
				}
			}
			else
			{
				Logger.Warn("Failed to find parameter SetupProgramStatus in setup menu for MCi module.");
			}
		}
		else
		{
			result = MessageDialog.YesNo(SR.DefaultCommandParams_ConfirmQuestion, SR.DefaultCommand_Title, MessageBoxResult.Yes) == MessageBoxResult.No;
		}
		return result;
	}
}
