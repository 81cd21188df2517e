/*
 * Describes the TwinCAT help tool for one option slot, giving its header, identity, order and
 * category, and builds the EtherCATTwinCATHelpTool view for the option held in Context.
 */
using System;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT
{
    internal class EtherCATTwinCATHelpToolInfo : ToolInfoBase, IDriveSetupWorkspaceInfo
    {
        public EtherCATTwinCATHelpToolInfo(IWorkspaceDrive device, Devices.IDevice option) : base(device, option)
        {
            Header = SR.EtherCATTwinCatHelpToolInfo_Header;
        }

        public override Guid Guid => EtherCATTwinCATHelpToolFactory.EtherCATTwinCATHelpToolGuid;

        /// <summary>
        /// Orders the tool by slot after the Options base; for slot 2, the index is
        /// ToolOrder.Options + 200 + 3.
        /// </summary>
        public override int Index => ToolOrder.Options + (Context as Devices.IDevice).SlotNumber * 100 + 3;

        bool IDriveSetupWorkspaceInfo.InitialTool => true;

        public override string Category => DriveSetupWorkspace;
        public override ToolType ToolType => ToolType.Tool;

        protected override ITool CreateTool()
        {
            return new EtherCATTwinCATHelpTool(this, Context as Devices.IDevice);
        }
    }
}
