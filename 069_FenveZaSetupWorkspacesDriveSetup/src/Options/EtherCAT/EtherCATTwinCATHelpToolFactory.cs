/*
 * Registers the TwinCAT help tool under the slot root tool, using a fixed Guid that the tool info
 * also reports. IsToolSupported returns false for every device, and CreateToolInfo wraps the
 * workspace drive and option in an EtherCATTwinCATHelpToolInfo.
 */
using System;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT
{
    internal class EtherCATTwinCATHelpToolFactory : ToolFactory, IDriveSetupToolFactory
    {
        internal static readonly Guid EtherCATTwinCATHelpToolGuid =
            new Guid("{0F32FE84-9AC4-4AEB-A864-5A19A87FEB79}");

        public override Guid ParentFactoryGuid => SlotRootToolInfo.SlotToolGuid;

        public EtherCATTwinCATHelpToolFactory() : base(EtherCATTwinCATHelpToolGuid)
        {
        }

        public override bool IsToolSupported(Devices.IDevice device)
        {
            return false;
        }

        public override IToolInfo CreateToolInfo(IWorkspaceDrive device, Devices.IDevice option)
        {
            return new EtherCATTwinCATHelpToolInfo(device, option);
        }
    }
}
