/*
 * Code-behind for the EtherCAT PDO mapping tool view; all behavior comes from the base control.
 */
using FenveZa.Devices;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Controls;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT
{
    public partial class EtherCATPDOMappingTool : ToolUserControl
    {
        public EtherCATPDOMappingTool(IToolInfo toolInfo, IDevice option)
            : base(toolInfo, option)
        {
            // Loads the XAML-defined layout, after the base constructor has already received
            // toolInfo and option.
            this.InitializeComponent();
        }
    }
}
