/*
 * Code-behind for the Ethernet status view; the constructor passes the tool info and option device
 * to the base and then loads the XAML layout.
 */
using FenveZa.Setup.Tools;
using FenveZa.Devices;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.Ethernet
{
	/// <summary>
	/// Interaction logic for EthernetStatusTool.xaml
	/// </summary>
    public partial class EthernetStatusTool
    {
		 public EthernetStatusTool(IToolInfo toolInfo, IDevice option)
			:base(toolInfo, option)
		{
			InitializeComponent();
		}
	}
}
