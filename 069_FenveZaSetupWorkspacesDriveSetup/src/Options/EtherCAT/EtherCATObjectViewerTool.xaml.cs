using FenveZa.Devices;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Controls;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT
{
    /// <summary>
    /// The object viewer tool: 063's object dictionary viewer on the EtherCAT option the tool was made for.
    /// </summary>
    public partial class EtherCATObjectViewerTool : ToolUserControl
    {
        public EtherCATObjectViewerTool(IToolInfo toolInfo, IDevice option)
            : base(toolInfo, option)
        {
            InitializeComponent();
        }
    }
}
