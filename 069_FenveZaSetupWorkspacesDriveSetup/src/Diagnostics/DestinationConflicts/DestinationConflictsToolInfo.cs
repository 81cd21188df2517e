/*
 * Describes the destination conflicts diagnostics tool to the tool framework: a fixed Guid from
 * its factory, its place in the diagnostics node, its category and its resource header. CreateTool
 * builds a DestinationConflictsTool around this same info when the tool is needed.
 */
using System;
using FenveZa.Setup.Tools;
using DevicesSR = FenveZa.Setup.Controls.Devices.Properties.SR;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Diagnostics.DestinationConflicts
{
    /// <summary>
    /// The destination conflicts tool: 063's view of the drive's destination parameters that share a destination.
    /// </summary>
    public class DestinationConflictsToolInfo : ToolInfoBase
    {
        public DestinationConflictsToolInfo(IWorkspaceDrive device)
            : base(device)
        {
            Header = DevicesSR.DestinationConflictsViewTitle;
        }

        public override Guid Guid => DestinationConflictsToolFactory.DestinationConflictsToolGuid;

        public override int Index => ToolOrder.DiagnosticsNode.DestinationConflicts;

        public override string Category => "Diagnostics";

        public override ToolType ToolType => ToolType.Diagnostics;

        protected override ITool CreateTool()
        {
            return new DestinationConflictsTool(this);
        }
    }
}
