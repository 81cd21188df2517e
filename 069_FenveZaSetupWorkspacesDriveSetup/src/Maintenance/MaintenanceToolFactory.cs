/*
 * Registers the maintenance tool under a fixed identifier and creates the tool info for each
 * drive.
 */
using System;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Maintenance
{
	internal class MaintenanceToolFactory : ToolFactory, IDriveSetupToolFactory
	{
		internal static Guid MaintenanceToolFactoryGuid { get { return new Guid("{140ED704-9796-4CF9-BBC0-EEA4F0588B81}"); } }

		/// <summary>
		/// This reports every device as unsupported, whatever the device is.
		/// </summary>
		public override bool IsToolSupported(Devices.IDevice device)
		{
			return false;
		}

		public MaintenanceToolFactory()
			: base(MaintenanceToolFactoryGuid)
		{
		}

		public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
		{
			return new MaintenanceToolInfo(device);
		}
	}
}
