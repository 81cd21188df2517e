/*
 * Factory for the safety diagnostics entry under the slot root. IsToolSupported returns false
 * whatever the device, and CreateToolInfo returns a SafetyDiagnosticsToolInfo.
 */
using System;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

#nullable enable

 namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.Safety.Diagnostics
{
	 internal class SafetyDiagnosticsToolFactory : ToolFactory
	{
		 public override Guid ParentFactoryGuid => SlotRootToolInfo.SlotToolGuid;

		 /// <summary>
		 /// SafetyDiagnosticsToolInfo.Guid returns this same value.
		 /// </summary>
		 internal static Guid SafetyDiagnosticsToolGuid = new Guid("{C00448A8-4927-40FC-99D4-1CF02F2EEF36}");

		 public SafetyDiagnosticsToolFactory()
			: base(SafetyDiagnosticsToolGuid)
		{
		}

		 public override Boolean IsToolSupported(IDevice device)
		{
		    return false;
		}

		 public override IToolInfo CreateToolInfo(IWorkspaceDrive device, IDevice option)
		{
			return new SafetyDiagnosticsToolInfo(device, option);
		}
	}
}
