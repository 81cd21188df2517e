/*
 * Adapts a tool command so it can be bound for one workspace drive. Execution and enablement both
 * forward the drive's current device as the command parameter. IsAvailable asks the command
 * whether it applies to that device, except for commands whose internal name is in the exempt
 * list, which always count as available.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Setup.Commands;
using FenveZa.Setup.Tools;
using FenveZa.Setup.ViewModels;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Maintenance
{
	public class ToolCommandWrapper : PropertyChangedBase
	{
		/// <summary>
		/// A new array is built on each read, and matching compares the command's InternalName
		/// exactly.
		/// </summary>
		private static string[] NoAvailableCheckCommands => new string[] { "MediaManagerCommand" };

		private IWorkspaceDrive Drive { get; }
		public IToolCommand ToolCommand { get; }
		public ICommand Command { get; }

		public object Header => ToolCommand.Header;

		public ToolCommandWrapper(IWorkspaceDrive drive, IToolCommand command)
		{
			Drive = drive;
			ToolCommand = command;
			Command = new DelegateCommand(OnExecute, OnCanExecute);
		}

		private bool OnCanExecute()
		{
			// The device is read at call time, so a device swapped on the drive is picked up
			// without rebuilding the wrapper.
			return ToolCommand.Command.CanExecute(Drive.Device);
		}

		private void OnExecute()
		{
			ToolCommand.Command.Execute(Drive.Device);
		}

		public bool IsAvailable()
		{
			if (NoAvailableCheckCommands.Contains(ToolCommand.InternalName))
			{
				return true;
			}

			return ToolCommand.IsAvailable(Drive.Device);
		}
	}
}
