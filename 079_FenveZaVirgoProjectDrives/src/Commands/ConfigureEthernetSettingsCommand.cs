using System.Windows;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Virgo.Project.Drives.Strings;
using FenveZa.Virgo.Project.Drives.Dialogs;

namespace FenveZa.Virgo.Project.Drives.Commands
{
	/// <summary>
	/// Command to configure Ethernet settings
	/// </summary>
	public sealed class ConfigureEthernetSettingsCommand : DeviceControlCommand
	{
		/// <summary>
		/// Initialises a new instance of the ConfigureEthernetSettingsCommand class
		/// </summary>
		public ConfigureEthernetSettingsCommand()
			: base(SR.ConfigureEthernetCmdText, "AssignEthernetConfigurationCommand", typeof(DeviceControlCommand),
				"Change Ethernet configuration for this device")
		{
			ImageUri = PackUriHelper.CreateAssemblyRelativeUri(@"/Images/ApplyEthernetSettings.png");
		}

		/// <summary>
		/// Gets the sort index for the command. Used to ensure the items in a group appear in the correct order
		/// </summary>
		public override int SortIndex
		{
			get { return 32; }
		}

		/// <summary>
		/// Gets the tooltip for the command
		/// </summary>
		public override string ToolTip
		{
			get { return SR.ConfigureEthernetCmdTooltip; }
		}

		/// <summary>
		/// Check if the command should be available
		/// </summary>
		/// <param name="commandContext">The command context</param>
		/// <returns>True if available, false if not.</returns>
		protected override bool OnIsAvailable(CommandContext commandContext)
		{
			// Offered only for devices that expose connection settings and whose address is an IP
			// address.
			var device = DeviceControlCommand.GetDevice(commandContext.Parameter) as IConnectionSettingsProvider;

			return device != null && device.Settings.Address.IsIPAddress; // GetDevice() returns drive or slot
		}

		/// <summary>
		/// Check if the command can be executed.
		/// </summary>
		/// <param name="commandContext">The command context.</param>
		/// <returns>True if the command can be executed, false if not.</returns>
		protected override bool OnCanExecute(CommandContext commandContext)
		{
			var device = GetDevice(commandContext.Parameter);

			// Disabled while the device is online.
			return device is IConnectionSettingsProvider && device.OnlineState != OnlineState.IsOnline;
			// GetDevice() returns drive or slot
		}

		/// <inheritdoc />
		protected override void OnExecute(CommandContext commandContext)
		{
			var drive = GetDevice(commandContext.Parameter);

			if (drive != null)
			{
				Window neFilter =
					new ConfigureEthernetDialog(((IConnectionSettingsProvider)drive).Settings.Address, drive);

				// Owning the dialog to the main window keeps it modal over, and centred on, the
				// application.
				neFilter.Owner = Application.Current.MainWindow;

				neFilter.ShowDialog();
			}
		}
	}
}
