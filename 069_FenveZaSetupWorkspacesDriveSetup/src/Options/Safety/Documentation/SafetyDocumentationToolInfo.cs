/*
 * Describes the safety documentation entry as a docking tool in the logical node category at index
 * 3000, with a header taken from resources.
 */
using System;
using FenveZa.Devices;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

#nullable enable

 namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.Safety.Documentation
{
	 internal class SafetyDocumentationToolInfo : ToolInfoBase
	{
		 public override Guid Guid => SafetyDocumentationToolFactory.SafetyDocumentationToolGuid;

		 public override int Index => 3000;

		 public override string Category => LogicalNode;

		 public override ToolType ToolType => ToolType.Docking;

		 public SafetyDocumentationToolInfo(IWorkspaceDrive device, IDevice? option)
			:base(device, option)
		{
			Header = SR.SafetyDocumentationHeader;
		}
		 protected override ITool? CreateTool()
		{
			// Returns null, so the entry has no view of its own.
			return null;
		}
	}
}
