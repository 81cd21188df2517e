/*
 * Describes the programs slot tool in the drive setup workspace: it has fixed index 3000, online
 * mode Mode3 and a resource header, and it builds a ProgramsTool for its context device.
 */
using System;
using FenveZa.Devices;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.MCi;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.MCi
{
	internal class ProgramsToolInfo : ToolInfoBase
	{
		 /// <summary>
		 /// Reads the factory's static GUID, so the factory and the info agree on identity.
		 /// </summary>
		 public override Guid Guid => ProgramsToolFactory.ProgramsToolGuid;

		 public override int Index => 3000;

		 public override string Category => ToolInfoBase.DriveSetupWorkspace;

		 public override ToolType ToolType => ToolType.Slot;

		 public override ToolOnlineMode OnlineMode => ToolOnlineMode.Mode3;

		 public ProgramsToolInfo(IWorkspaceDrive device, IDevice? option)
			:base(device, option)
		{
			Header = SR.ProgramsToolInfo_Header;
		}

		 protected override ITool? CreateTool()
		{
			return new ProgramsTool(this, Context as IDevice);
		}
	}
}
