using System;
using FenveZa.Setup.Controls.Devices.Overview;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Diagnostics.DriveDiagnostics.DriveOverview;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Diagnostics.DriveDiagnostics
{
    /// <summary>
    /// The drive diagnostics tool: the drive's overview (its tools' sections, the enable conditions among them) and its
    /// trip log. While the drive is tripped it offers the overview the error section.
    /// </summary>
    public class DriveDiagnosticsToolInfo : ToolInfoBase
    {
        public DriveDiagnosticsToolInfo(IWorkspaceDrive device)
            : base(device)
        {
            Header = SR.DriveDiagnosticsToolInfo_Header;
        }

        public override Guid Guid => DriveDiagnosticsToolFactory.DriveDiagnosticsToolGuid;

        public override int Index => ToolOrder.DiagnosticsNode.DriveDiagnostics;

        public override string Category => "Diagnostics";

        public override ToolType ToolType => ToolType.Diagnostics;

        protected override ITool CreateTool()
        {
            return new DriveDiagnosticsTool(this);
        }

        public override IToolSection GetSection(Guid requestingToolGuid)
        {
            if (requestingToolGuid == DriveOverviewControl.Guid && WorkspaceDrive?.DriveHealth?.IsTripped == true)
            {
                return new ErrorSection(this);
            }

            return base.GetSection(requestingToolGuid);
        }
    }
}
