/*
 * Hosts a diagnostics view, giving it the tool's workspace drive once in the constructor, and
 * closes the view together with the tool.
 */
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Controls;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Diagnostics.DriveDiagnostics
{
    /// <summary>
    /// Hosts 063's drive diagnostics view on the tool's workspace drive.
    /// </summary>
    public partial class DriveDiagnosticsTool : ToolUserControl
    {
        public DriveDiagnosticsTool(IToolInfo toolInfo)
            : base(toolInfo)
        {
            InitializeComponent();
            View.WorkspaceDrive = toolInfo.WorkspaceDrive;
        }

        public override bool EnforceDriveDisabled => false;

        public override void OnControlClosed()
        {
            // The view's own close runs before the base close.
            View.OnControlClosed();
            base.OnControlClosed();
        }
    }
}
