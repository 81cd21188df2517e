using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Controls;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Diagnostics.DestinationConflicts
{
    /// <summary>
    /// Hosts 063's destination conflicts view on the workspace drive's device.
    /// </summary>
    public partial class DestinationConflictsTool : ToolUserControl
    {
        public DestinationConflictsTool(IToolInfo toolInfo)
            : base(toolInfo)
        {
            InitializeComponent();
        }
    }
}
