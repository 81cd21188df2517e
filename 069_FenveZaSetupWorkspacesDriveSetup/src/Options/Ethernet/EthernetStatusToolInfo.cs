/*
 * Describes the Ethernet status tool: it shares the factory's GUID, sorts at fixed index 2000 as a
 * slot tool in the drive setup workspace category, and creates an EthernetStatusTool for its
 * context device.
 */
using System;
using FenveZa.Devices;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.Ethernet;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.Ethernet
{
	internal class EthernetStatusToolInfo : ToolInfoBase
	{
		 public override Guid Guid => EthernetStatusToolFactory.EthernetStatusToolGuid;

		 public override int Index => 2000;

		 public override string Category => ToolInfoBase.DriveSetupWorkspace;

		 public override ToolType ToolType => ToolType.Slot;

		 public EthernetStatusToolInfo(IWorkspaceDrive device, IDevice? option)
			:base(device, option)
		{
			Header = SR.EthernetStatusToolInfo_Header;
		}

		 protected override ITool? CreateTool()
		{
			// Context goes through an as-cast, so a context that is not a device reaches the tool
			// as null.
			return new EthernetStatusTool(this, Context as IDevice);
		}
	}
}
