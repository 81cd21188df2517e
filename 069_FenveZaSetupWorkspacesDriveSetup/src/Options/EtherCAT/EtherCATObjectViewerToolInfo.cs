/*
 * Describes the EtherCAT object viewer slot tool: it reports the factory's GUID, takes its header
 * from resources, and builds an EtherCATObjectViewerTool for the context device.
 */
using System;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using FenveZa.Setup.Resources.Common;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT
{
	public abstract class EtherCATObjectViewerToolInfo : ToolInfoBase
	{
		 public override Guid Guid => EtherCATObjectViewerToolFactory.EtherCATObjectViewerToolGuid;

		 /// <summary>
		 /// The sort index comes from the option's slot number; for example, slot 2 gives
		 /// ToolOrder.Options + 204. Context must be an IDevice, because the as-cast otherwise
		 /// yields null and reading SlotNumber throws.
		 /// </summary>
		 public override Int32 Index => ToolOrder.Options + (Context as IDevice).SlotNumber * 100 + 4;

		 public override ToolType ToolType => ToolType.Slot;

		 public override ToolOnlineMode OnlineMode => ToolOnlineMode.Mode1;

		 public override String HelpSource => "esifiles";

		 public override Uri ImageUri => PackUriHelper.CreateAssemblyRelativeUri("Resources/Images/CANObjectViewer.png");

		 protected EtherCATObjectViewerToolInfo(IWorkspaceDrive device, IDevice option)
			:base(device, option)
		{
			Header = SR.EtherCATObjectViewerHeader;
		}

		 protected override ITool CreateTool()
		{
			return new EtherCATObjectViewerTool(this, Context as IDevice);
		}
	}
}
