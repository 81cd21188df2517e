/*
 * Describes a Solutions child entry for a supported drive. It reuses its factory's Guid and a
 * localized header, and creates no tool.
 */
using System;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Solutions.SolarPump
{
    /// <summary>
    /// SolarPump information class
    /// </summary>
    internal class SolarPumpToolInfo : ToolInfoBase
    {
        public SolarPumpToolInfo(IWorkspaceDrive device) 
            : base(device)
        {
            Header = SR.SolarPumpToolInfo_Header;
        }

        public override Guid Guid => SolarPumpToolFactory.SolarPumpToolGuid;

        /// <summary>
        /// Index 2000, against 1000 for the PLC controlled motion entry under the same parent.
        /// </summary>
        public override int Index => 2000;

        public override string Category => LogicalNode;

        public override ToolType ToolType => ToolType.Configuration;

        protected override ITool CreateTool()
        {
            // This is just a node for the UI
            return null;
        }

    }
}
