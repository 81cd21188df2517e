/*
 * Describes the maintenance tool for one workspace drive, with a fixed category, ordering, tool
 * type and image. It builds its tool through CreateTool.
 */
using System;
using FenveZa.Common.Utils;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Maintenance
{
	internal class MaintenanceToolInfo : ToolInfoBase
	{
		public override Guid Guid { get { return MaintenanceToolFactory.MaintenanceToolFactoryGuid; } }
		public override string Category { get { return "Maintenance"; } }
		public override int Index { get { return ToolOrder.Maintenance; } }
		public override ToolType ToolType { get { return ToolType.Maintenance; } }

		public override Uri ImageUri { get { return PackUriHelper.CreateAssemblyRelativeUri("Resources/Images/Maintenance.png"); } }

		public MaintenanceToolInfo(IWorkspaceDrive device)
			: base(device)
		{
			Header = SR.MaintenanceToolInfo_Header;
		}

		/// <summary>
		/// Each call makes a new MaintenanceTool bound to this info.
		/// </summary>
		protected override ITool CreateTool()
		{
			return new MaintenanceTool(this);
		}
	}
}
