using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.UICommon.WPFCustomControls;
using FenveZa.Virgo.Project.Drives.Strings;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using NLog;

namespace FenveZa.Virgo.Project.Drives.Commands
{
	/// <summary>
	/// Command implementation for putting a drive offline.
	/// </summary>
	[ExportCommand("Project")]
	public class OfflineDriveCommand : DeviceControlCommand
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
		/// Initializes a new instance of the <see cref="OfflineDriveCommand"/>
		/// class.
		/// </summary>
		public OfflineDriveCommand() : base(
			SR.OfflineCmdTitle, "Project.OfflineDriveCommand", typeof(DeviceControlCommand), SR.OfflineCmdTooltip)
		{
			// Uses the same image as the online command.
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

			//	If there is a device instance and the device is online
			//	return true.
			if (commandContext.Parameter is IDevice)
			{
				// Only a fully online device offers going offline.
				if ((commandContext.Parameter as IDevice).OnlineState.Equals(OnlineState.Online))
				{
					isAvailable = true;
				}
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

			if (drive == null)
			{
				Logger.Warn("Cannot go offline because no drive was given");
				return;
			}

			using (new WaitCursor())
			{
				// The user is asked before going offline; the wait cursor shows until the manager
				// returns.
				_onlineManager.SetDriveOffline(drive, DriveOfflineOptions.PromptUser);
			}
		}

		#endregion
	}
}
