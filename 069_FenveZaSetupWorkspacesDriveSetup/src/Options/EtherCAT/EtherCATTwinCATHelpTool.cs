/*
 * Hosts the TwinCAT help tool's content for an EtherCAT option; the tool info and option device
 * are passed to ToolUserControl before the markup is loaded.
 */
using System.CodeDom.Compiler;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Controls;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT
{
    public partial class EtherCATTwinCATHelpTool : ToolUserControl
    {
        public EtherCATTwinCATHelpTool(IToolInfo toolInfo, Devices.IDevice option)
        : base(toolInfo, option)
        {
            InitializeComponent();
        }
    }
}
