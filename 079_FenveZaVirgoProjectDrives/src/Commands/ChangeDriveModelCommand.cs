/*
 * Lets the user choose a different model for a drive that is not online, through a picker dialog,
 * and assigns the chosen model to the device. OnIsAvailable shows the command for any IDevice
 * parameter, OnCanExecute enables it only while that device is not Online, and OnExecute checks
 * the online state again before opening the dialog. The model is written back only when the dialog
 * is accepted and the choice differs from the current model.
 */
using System;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Virgo.Project.Drives.Strings;
using FenveZa.Virgo.ProjectActivity.Dialogs.Hosting;
using FenveZa.Virgo.ProjectActivity.Dialogs.Services;
using NLog;

namespace FenveZa.Virgo.Project.Drives.Commands
{
	[ExportCommand("Project")]
	public class ChangeDriveModelCommand : DeviceControlCommand
	{
		private const string COMMAND_ID = "ChangeDriveModelCommand";

		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		[Import]
		private Lazy<IDialogHostService> _dialogHostService;

		public override int SortIndex => 40;

		public ChangeDriveModelCommand()
			: base(SR.ChangeDriveModelCommand_Label, "ChangeDriveModelCommand", typeof(DeviceControlCommand), SR.ChangeDriveModelCommand_ToolTip)
		{
			base.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/ChangeDriveModelCommand.png");
		}

		protected override bool OnIsAvailable(CommandContext commandContext)
		{
			return commandContext.Parameter is IDevice;
		}

		protected override bool OnCanExecute(CommandContext commandContext)
		{
			bool result = false;
			// Any state other than Online enables the command, so a device that is still
			// connecting can also have its model changed.
			if (commandContext.Parameter is IDevice && !(commandContext.Parameter as IDevice).OnlineState.Equals(OnlineState.Online))
			{
				result = true;
			}
			return result;
		}

		protected override void OnExecute(CommandContext commandContext)
		{
			if (!(commandContext.Parameter is IDevice device))
			{
				Logger.Warn("Command context parameter is not a device");
				return;
			}
			// The state is checked again here because it may have changed after OnCanExecute last
			// ran; an Online device is left untouched and nothing is logged.
			if (!device.OnlineState.Equals(OnlineState.Online))
			{
				Logger.Info("Executing command for drive '{0}', classifier {1}", device.DisplayName, device.Classifier.DeviceName);
				IDriveModelPickerDialog dialog = IoC.TryGetInstance<IDriveModelPickerDialog>();
				// The dialog is initialised with the device before it is shown, and its chosen
				// model is read from DialogContext once the host returns.
				dialog.Initialise(device);
				if (_dialogHostService.Value.ShowDialog(dialog))
				{
					IModel selectedModel = dialog.DialogContext.Model;
					// Equals stops a reassignment when the same model is picked again, so picking
					// the current model only logs that it is unchanged.
					if (!device.Model.Equals(selectedModel))
					{
						Logger.Info("Changing drive model from {0} to {1}", device.Model.Name, selectedModel.Name);
						device.Model = selectedModel;
					}
					else
					{
						Logger.Info("Drive model is unchanged as {0}", device.Model.Name);
					}
				}
				else
				{
					Logger.Info("Command cancelled");
				}
			}
		}
	}
}
