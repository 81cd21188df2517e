/*
 * Describes the safety migration entry as a docking tool in the logical node category. Its index
 * of 4000 is above the 2000 and 3000 of the diagnostics and documentation entries in the same
 * category.
 */
using System;
using FenveZa.Devices;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

#nullable enable

 namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.Safety.Migration
{
	 internal class SafetyMigrationToolInfo : ToolInfoBase
	{
		 public override Guid Guid => SafetyMigrationToolFactory.SafetyMigrationToolGuid;

		 public override int Index => 4000;

		 public override string Category => LogicalNode;

		 public override ToolType ToolType => ToolType.Docking;

		 public SafetyMigrationToolInfo(IWorkspaceDrive device, IDevice? option)
			:base(device, option)
		{
			Header = SR.SafetyMigrationHeader;
		}
		 protected override ITool? CreateTool()
		{
			// Returns null, so no view is built.
			return null;
		}
	}
}
