using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Services.Print;
using FenveZa.Virgo.ProjectActivity.Constants;
using FenveZa.Virgo.ProjectActivity.Drives.Management;
using FenveZa.Virgo.ProjectActivity.Projects.Commands;
using NLog;

namespace FenveZa.Virgo.Project.Drives.Commands
{
	/// <summary>
	/// Command to print drive summary report.
	/// </summary>
	[ExportCommand("Project")]
	public class DriveSummaryCommand : DevicePrintCommandBase
	{
		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Gets the printing service
		/// </summary>
		[Import(typeof(IPrintingManager))]
		private IPrintingManager _printingManager;

		/// <summary>
		/// Gets a factory used to create print header data.
		/// </summary>
		[Import]
		private IPrintHeaderFactory _printHeaderFactory;

		/// <summary>
		/// Initializes a new instance of the <see cref="DriveSummaryCommand"/> class
		/// </summary>
		public DriveSummaryCommand()
			: base(Strings.SR.DriveSummaryCmdTitle, "Project.DriveSummaryCommand", typeof(DeviceControlCommand), Strings.SR.DriveSummaryCmdTooltip)
		{
			ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/DriveSummary.png");
		}

		/// <summary>
		/// Gets the sorting index for the command.
		/// </summary>
		public override int SortIndex
		{
			get { return 11; }
		}

		/// <summary>
		/// Gets the project tab group the command belongs to.
		/// </summary>
		public ProjectTabGroup ProjectTabGroup
		{
			get { return ProjectTabGroup.Drive; }
		}

		/// <summary>
		/// Whether command is available.
		/// </summary>
		/// <param name="commandContext">The command context.</param>
		/// <returns>True if available, false if not.</returns>
		protected override bool OnIsAvailable(CommandContext commandContext)
		{
			// Shown only in the project tree, but execution accepts any context whose parameter
			// resolves to a device.
			return commandContext.Context == ProjectIds.ProjectTreeCommandContext && GetDevice(commandContext.Parameter) != null;
		}

		/// <summary>
		/// Whether the command executable. 
		/// </summary>
		/// <param name="commandContext">The command context.</param>
		/// <returns>True if executable, false if not</returns>
		protected override bool OnCanExecute(CommandContext commandContext)
		{
			return GetDevice(commandContext.Parameter) != null;
		}

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="commandContext">The command context.</param>
		protected override void OnExecute(CommandContext commandContext)
		{
			var drive = GetDevice(commandContext.Parameter);

			if (drive == null)
			{
				Logger.Warn("Command context parameter is not a device");
				return;
			}

			// Print the drive summary for the current device
			var drivePrintHeader = CreateDrivePrintHeader(drive);
			var printActionSettings = new PrintActionSettings(true);
			_printingManager.PrintDriveSummary(drivePrintHeader, printActionSettings);
		}

		/// <summary>
		/// Gets the device from a command context parameter.
		/// </summary>
		/// <param name="parameter">The command context parameter.</param>
		/// <returns>The device, or null if not found.</returns>
		private IDevice GetDevice(object parameter)
		{
			// Accepts the device itself or a tree node that wraps one; anything else gives null.
			if (parameter is IDevice)
			{
				return (IDevice)parameter;
			}
			else if (parameter is VisualStructure)
			{
				return ((VisualStructure)parameter).DataObject as IDevice;
			}
			return null;
		}

		/// <summary>
		/// Create the drive print header configuration.
		/// </summary>
		/// <param name="device">The device for which we're creating a print header.</param>
		/// <returns>The print header configuration.</returns>
		private DrivePrintHeaderSettings CreateDrivePrintHeader(IDevice device)
		{
			// Returns null when no factory was imported; that null header is passed on to the
			// printing manager.
			if (_printHeaderFactory == null)
			{
				return null;
			}
			var printHeader = _printHeaderFactory.CreateDrivePrintHeader(device);
			return printHeader;
		}
	}
}
