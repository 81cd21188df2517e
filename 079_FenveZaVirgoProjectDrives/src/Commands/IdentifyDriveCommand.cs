using FenveZa.ActivityShell.Commands;
using FenveZa.Comms.Discovery;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Virgo.Project.Drives.Strings;
using FenveZa.Common.Utils;

namespace FenveZa.Virgo.Project.Drives.Commands
{
	/// <summary>
	/// Command implementation for flashes the lights on a drive to allow
	/// identification.
	/// </summary>
	[ExportCommand("Project")]
	public class IdentifyDriveCommand : DeviceControlCommand
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="IdentifyDriveCommand"/> class.
		/// </summary>
		public IdentifyDriveCommand() : base(
			SR.IdentifyCmdTitle, "Project.IdentifyDriveCommand", typeof(DeviceControlCommand), SR.IdentifyCmdTooltip)
		{
			this.ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/IdentifyDriveCommand.png");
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
				return 35;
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
			if (commandContext.Context != FenveZa.Virgo.ProjectActivity.Constants.ProjectIds.ProjectTreeCommandContext)
			{
				return false;
			}

			// The parameter is resolved to a device by the base class; devices without connection
			// settings never offer identify.
			var connSettings = GetDevice(commandContext.Parameter) as IConnectionSettingsProvider;
			if (connSettings != null)
			{
				// Drives reached through the net comms server protocol are not offered identify.
				return connSettings.Settings.Protocol != Protocol.NetCommsServer;
			}

			return false;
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
			var device = GetDevice(commandContext.Parameter);
			if (device == null)
			{
				return;
			}

			this.InternalFlashDevice(device);
		}

		/// <summary>
		/// Internals the flash device.
		/// </summary>
		/// <param name="dev">The dev.</param>
		private void InternalFlashDevice(IDevice dev)
		{
			ConnectionSettings cs = ((IConnectionSettingsProvider)dev).Settings;

			if (cs == null)
			{
				return;
			}

			// IP addresses are passed to discovery as text; other addresses go as they are,
			// together with the baud rate from the settings.
			if (cs.Address.IsIPAddress)
			{
				DiscoveryManager.DiscoveryService.DeviceIdentify(cs.Address.ToString(), null);
			}
			else
			{
				DiscoveryManager.DiscoveryService.DeviceIdentify(cs.Address, null, cs.BaudRate);
			}
		}
		#endregion
	}
}
