/*
 * Logical node for safety setup, with a header from the string resources, Index 1000 and no tool
 * content.
 */
using System;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.Safety.SafetySetup
{
    internal sealed class SafetySetupToolInfo : ToolInfoBase
    {
        public SafetySetupToolInfo(IWorkspaceDrive device, Devices.IDevice option) : base(device, option)
        {
            this.Header = SR.SafetySetupToolInfo_Header;
        }

        public override Guid Guid => SafetySetupToolFactory.SafetySetupToolGuid;

        /// <summary>
        /// Sorts after siblings with a lower Index.
        /// </summary>
        public override int Index => 1000;

        public override string Category => ToolInfoBase.LogicalNode;

        public override ToolType ToolType => ToolType.Logical;

        /// <summary>
        /// As a logical node it creates no ITool.
        /// </summary>
        protected override ITool CreateTool()
        {
            return null;
        }
    }
}
