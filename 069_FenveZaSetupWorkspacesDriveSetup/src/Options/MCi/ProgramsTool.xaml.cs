/*
 * Code-behind for the programs view; the constructor hands the tool info and option device to the
 * base and then loads the XAML.
 */
using FenveZa.Setup.Tools;
using FenveZa.Devices;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.MCi
{
	/// <summary>
	/// Interaction logic for ProgramsTool.xaml
	/// </summary>
    public partial class ProgramsTool
    {
		 public ProgramsTool(IToolInfo toolInfo, IDevice option)
			:base(toolInfo, option)
		{
			InitializeComponent();
		}
	}
}
