/*
 * Describes a Solutions child entry for a supported drive. It reports its factory's Guid, a
 * localized header and the Configuration tool type. It creates no tool of its own.
 */
using System;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Solutions.PLCControlledMotion
{
    /// <summary>
    /// PLCControlledMotion information class
    /// </summary>
    internal class PLCControlledMotionToolInfo : ToolInfoBase
    {
        public PLCControlledMotionToolInfo(IWorkspaceDrive device) 
            : base(device)
        {
            Header = SR.PLCControlledMotionToolInfo_Header;
        }

        public override Guid Guid => PLCControlledMotionToolFactory.PLCControlledMotionToolGuid;

        /// <summary>
        /// Index 1000, against 2000 for the SolarPump entry under the same Solutions parent.
        /// </summary>
        public override int Index => 1000;

        public override string Category => LogicalNode;

        public override ToolType ToolType => ToolType.Configuration;

        protected override ITool CreateTool()
        {
            // This is just a node for the UI
            return null;
        }

    }
}
