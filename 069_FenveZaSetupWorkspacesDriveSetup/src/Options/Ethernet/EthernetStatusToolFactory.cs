/*
 * Factory for the Ethernet status tool under the slot root. IsToolSupported returns false for
 * every device, and CreateToolInfo builds an EthernetStatusToolInfo.
 */
using System;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.Ethernet;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.Ethernet
{
	internal class EthernetStatusToolFactory : ToolFactory, IDriveSetupToolFactory
	{
		public override Guid ParentFactoryGuid => SlotRootToolInfo.SlotToolGuid;

		internal static Guid EthernetStatusToolGuid = new Guid("{26B325B4-6CBF-4BB5-844C-71F96BDDDD55}");

		public EthernetStatusToolFactory()
			: base(EthernetStatusToolGuid)
		{
		}

		/// <summary>
		/// The device argument is not examined.
		/// </summary>
		public override Boolean IsToolSupported(IDevice device)
		{
		    return false;
		}

		public override IToolInfo CreateToolInfo(IWorkspaceDrive device, IDevice option)
		{
			return new EthernetStatusToolInfo(device, option);
		}
	}
}
