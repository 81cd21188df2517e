using FenveZa.Devices;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Controls;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT
{
    /// <summary>
    /// The EtherCAT setup tool: the option's network state, its latest error, the control word and the monitors of
    /// the running mode (063's EtherCAT controls, fed by an object viewer on the option), and the stop/fault
    /// behaviour view.
    /// </summary>
    public partial class EtherCATSetupTool : ToolUserControl
    {
        public EtherCATSetupTool(IToolInfo toolInfo, IDevice option)
            : base(toolInfo, option)
        {
            InitializeComponent();
        }
    }
}
