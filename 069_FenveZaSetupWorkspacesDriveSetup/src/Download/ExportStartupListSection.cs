/*
 * Adds a section whose Index of 3000 places it after the download and backup sections. Its command
 * comes from a new ExportStartupListCommand instance. DownloadTool adds this section only for the
 * final tool when the device contains EtherCAT.
 */
using System.Windows.Input;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT.Commands;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Download
{
	public class ExportStartupListSection : ToolSectionBase
	{
		public ICommand ExportCommand { get; }

		public ExportStartupListSection(IToolInfo parentToolInfo) : base(parentToolInfo)
		{
			ExportCommand = new ExportStartupListCommand().Command;
		}

		public override object Header => SR.ExportStartupListSection_Header;
		public override int Index => 3000;
	}
}
