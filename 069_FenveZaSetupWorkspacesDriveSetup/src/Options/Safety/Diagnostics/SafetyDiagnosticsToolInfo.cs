/*
 * Describes the safety diagnostics entry as a docking tool in the logical node category at index
 * 2000, with a header taken from resources.
 */
using System;
using FenveZa.Devices;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

#nullable enable

 namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.Safety.Diagnostics
{
	 internal class SafetyDiagnosticsToolInfo : ToolInfoBase
	{
		 public override Guid Guid => SafetyDiagnosticsToolFactory.SafetyDiagnosticsToolGuid;

		 public override int Index => 2000;

		 public override string Category => LogicalNode;

		 public override ToolType ToolType => ToolType.Docking;

		 public SafetyDiagnosticsToolInfo(IWorkspaceDrive device, IDevice? option)
			:base(device, option)
		{
			Header = SR.SafetyDiagnosticsHeader;
		}
		protected override ITool? CreateTool()
		{
			// No view is created for this entry.
			return null;
		}
	}
}
