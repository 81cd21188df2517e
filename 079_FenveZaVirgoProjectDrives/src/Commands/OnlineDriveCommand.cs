using FenveZa.ActivityShell.Commands;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.UICommon.WPFCustomControls;
using FenveZa.Virgo.Project.Drives.Strings;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using NLog;
using System.ComponentModel.Composition;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;

namespace FenveZa.Virgo.Project.Drives.Commands
{
	/// <summary>
	/// Command implementation for putting a drive online.
	/// </summary>
	[ExportCommand("Project")]
	public class OnlineDriveCommand : DeviceControlCommand
	{
		#region Fields

		private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// The online manager.
		/// </summary>
		[Import]
		private IOnlineManager _onlineManager;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="OnlineDriveCommand"/> class.
		/// </summary>
		public OnlineDriveCommand() : base(
			SR.OnlineCmdTitle, "Project.OnlineDriveCommand", typeof(DeviceControlCommand), SR.OnlineCmdTooltip)
		{
			this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/DriveOnline.png");
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the sort index.
		/// </summary>
		public override int SortIndex
		{
			get
			{
				return 10;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Determines whether this instance is available.
		/// </summary>
		/// <param name="commandContext">The command context.</param>
		/// <returns>
		/// <c>true</c> if this instance is available; otherwise, <c>false</c>.
		/// </returns>
		protected override bool OnIsAvailable(CommandContext commandContext)
		{
			bool isAvailable = false;

			//	If there is a device instance and the device is not online
			//	return true.
			if ((commandContext.Parameter as IDevice) != null &&
				(commandContext.Parameter as IDevice).OnlineState != OnlineState.Online)
			{
				isAvailable = true;
			}

			return isAvailable;
		}

		/// <summary>
		/// Determines whether this instance can execute.
		/// </summary>
		/// <param name="commandContext">The command context.</param>
		/// <returns>
		/// <c>true</c> if this instance can execute; otherwise, <c>false</c>.
		/// </returns>
		protected override bool OnCanExecute(CommandContext commandContext)
		{
			return true;
		}

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="commandContext">The command context.</param>
		protected override void OnExecute(CommandContext commandContext)
		{
			var drive = commandContext.Parameter as IDrive;
			if(drive == null)
			{
				Logger.Warn("Cannot go online as no drive given.");
				return;
			}

			Logger.Info("Executing command for '{0}'", drive.DisplayName);
			// Going online is left wholly to the online manager; this command sends no user
			// prompt.
			_onlineManager.SetDriveOnline(drive);
		}

		#endregion
	}
}
