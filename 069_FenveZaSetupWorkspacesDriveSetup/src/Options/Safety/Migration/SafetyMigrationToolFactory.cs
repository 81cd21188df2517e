/*
 * Factory for the safety migration entry under the slot root; it creates SafetyMigrationToolInfo
 * objects that report the same fixed GUID.
 */
using System;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

#nullable enable

 namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.Safety.Migration
{
	 internal class SafetyMigrationToolFactory : ToolFactory
	{
		 public override Guid ParentFactoryGuid => SlotRootToolInfo.SlotToolGuid;

		 internal static Guid SafetyMigrationToolGuid = new Guid("{BB000314-1666-46C5-8934-B9CE9FD5231F}");

		 public SafetyMigrationToolFactory()
			: base(SafetyMigrationToolGuid)
		{
		}

		 /// <summary>
		 /// Returns false without inspecting the device.
		 /// </summary>
		 public override Boolean IsToolSupported(IDevice device)
		{
		    return false;
		}

		 public override IToolInfo CreateToolInfo(IWorkspaceDrive device, IDevice option)
		{
			return new SafetyMigrationToolInfo(device, option);
		}
	}
}
