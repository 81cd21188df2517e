/*
 * Tool info for the EtherCAT option dashboard. It returns the default option dashboard GUID, so it
 * is identified as that tool, sets an EtherCAT-specific header, and builds an
 * EtherCATOptionDashboard for its context device.
 */
using System;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT
{
	internal class EtherCATOptionDashboardToolInfo : DefaultOptionDashboardToolInfo
	{
		 public override Guid Guid => DefaultOptionDashboardToolFactory.DefaultOptionDashboardToolGuid;

		 public EtherCATOptionDashboardToolInfo(IWorkspaceDrive device, IDevice option)
			:base(device, option)
		{
			Header = SR.EtherCATDashboardToolInfo_Header;
		}

		 protected override ITool CreateTool()
		{
			return new EtherCATOptionDashboard(this, Context as IDevice);
		}
	}
}
