/*
 * Registers the EtherCAT PDO mapping tool under the slot root tool with its own GUID, and builds
 * its tool info for a drive and option.
 */
using System;
using FenveZa.Devices;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT
{
    internal class EtherCATPDOMappingToolFactory : ToolFactory, IDriveSetupToolFactory
    {
        internal static Guid EtherCATPDOMappingToolGuid = new Guid("{A506645D-1512-4FA4-92E1-74056359E9D0}");

        public EtherCATPDOMappingToolFactory()
            : base(EtherCATPDOMappingToolGuid)
        {
        }

        public override Guid ParentFactoryGuid
        {
            get { return SlotRootToolInfo.SlotToolGuid; }
        }

        public override bool IsToolSupported(IDevice device)
        {
            // Reports no device as supported, so this check on its own never offers the tool.
            return false;
        }

        public override IToolInfo CreateToolInfo(IWorkspaceDrive device, IDevice option)
        {
            return new EtherCATPDOMappingToolInfo(device, option);
        }
    }
}
