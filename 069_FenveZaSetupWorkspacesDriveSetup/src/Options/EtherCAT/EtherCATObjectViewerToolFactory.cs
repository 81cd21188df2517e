/*
 * Provides two factories for the EtherCAT object viewer tool that share one abstract base. The
 * base fixes the tool GUID, places the tool under the slot root, and accepts only non-null devices
 * that DeviceHelper reports as EtherCAT. The drive-setup variant creates the drive-setup tool
 * info. The standalone variant creates the standalone tool info and also offers an open-ESI-folder
 * command.
 */
using System;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Utilities;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT
{
	internal class DriveSetupEtherCATObjectViewerToolFactory : EtherCATObjectViewerToolFactory, IDriveSetupToolFactory
	{
		 public override IToolInfo CreateToolInfo(IWorkspaceDrive device, IDevice option)
		{
			return new DriveSetupEtherCATObjectViewerToolInfo(device, option);
		}
	}

	internal class StandaloneEtherCATObjectViewerToolFactory : EtherCATObjectViewerToolFactory, IStandaloneToolFactory
	{
		 public override IToolInfo CreateToolInfo(IWorkspaceDrive device, IDevice option)
		{
			return new StandaloneEtherCATObjectViewerToolInfo(device, option);
		}

		 public override System.Collections.Generic.IEnumerable<Setup.Commands.IToolCommand> GetToolCommands()
		{
			return new Commands.OpenEsiFolderCommand[] { new Commands.OpenEsiFolderCommand() };
		}
	}

	internal abstract class EtherCATObjectViewerToolFactory : ToolFactory
	{
		internal static Guid EtherCATObjectViewerToolGuid = new Guid("{5CBB6937-2965-4DA2-A5D4-35FDEEC4BD79}");

		public override Guid ParentFactoryGuid => SlotRootToolInfo.SlotToolGuid;

		 protected EtherCATObjectViewerToolFactory()
		     : base(EtherCATObjectViewerToolGuid)
		 {
		 }

		 /// <summary>
		 /// The null check runs first, so DeviceHelper.IsEtherCAT is never called with a null
		 /// device.
		 /// </summary>
		 public override Boolean IsToolSupported(IDevice device)
		 {
		     return device != null 
		            && DeviceHelper.IsEtherCAT(device);
		 }
	}
}
