using System.Collections.Generic;
using FenveZa.Setup.Controls.Parameters.Terminal;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Controls;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Terminal
{
    /// <summary>
    /// The terminal tool: the drive's terminals (from its "Terminal" parameter groups) with their state, mode, source or
    /// destination and invert.
    /// </summary>
    public partial class TerminalTool : ToolUserControl
    {
        public List<TerminalDefinition> Terminals { get; }

        public TerminalTool(IToolInfo info) : base(info)
        {
            Terminals = Device != null ? new TerminalDefinitionSource().GetTerminals(Device) : new List<TerminalDefinition>();
            InitializeComponent();
        }
    }
}
