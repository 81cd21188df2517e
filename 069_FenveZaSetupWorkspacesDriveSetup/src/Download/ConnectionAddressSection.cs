/*
 * Builds the comms address editor for the drive, starting from the address the drive's device
 * already has. FindAddress checks the device's value provider: a parameter file supplies its
 * stored address, a live connection supplies its settings' address, and anything else gives null.
 */
using FenveZa.Common.WPFUserControls.ViewModels;
using FenveZa.Connection;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Download
{
	public class ConnectionAddressSection : ToolSectionBase
	{
		/// <summary>Gets the Comms Address view model.</summary>
		public CommsAddressPropertiesViewModel CommsAddressProperties { get; }

		public ConnectionAddressSection(IToolInfo parentToolInfo)
			: base(parentToolInfo)
		{
			// The protocol can be changed and the netmask and DHCP fields are shown, but DHCP
			// starts off.
			CommsAddressProperties = new CommsAddressPropertiesViewModel(FindAddress(parentToolInfo.WorkspaceDrive))
			{
				AllowProtocolChange = true,
				ShowProtocol = true,
				ShowNetmask = true,
				ShowDhcp = true,
				DhcpEnabled = false,
				EnableNetmaskAndGatewayIfDhcpSet = false
			};
		}

		public override object Header => SR.ConnectionAddressSection_Header;

		public override int Index => 1000;

		/// <summary>
		/// Because of the null-conditional access, a null drive, device or value provider fails
		/// both type checks and returns null.
		/// </summary>
		private static CommsAddress FindAddress(IWorkspaceDrive drive)
		{
			if (drive?.Device?.ValueProvider is IParameterFile paramFileValueProvider)
			{
				return paramFileValueProvider.CommsAddress;
			}

			if (drive?.Device?.ValueProvider is IConnection connectionValueProvider)
			{
				return connectionValueProvider.Settings.Address;
			}

			return null;
		}
	}
}
