/*
 * Exposes a shared tool command, looked up by name from the tool command provider, that creates a
 * new parameter file. It also exposes the argument dictionary the view passes to that command,
 * built from the workspace drive's device.
 */
using System.Collections.Generic;
using FenveZa.Setup.Commands;
using static FenveZa.Setup.Core;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Download
{
	public class BackupConfigurationSection : ToolSectionBase
	{
		private const string NewParameterFileCommandName = "Features.Filestore.NewParameterFile";
		private const string DeviceCommandArg = "Device";
		private const string OpenEditorArg = "OpenEditorAfter";


		private static IToolCommandProvider CommandProvider => SystemInstances.GetRequiredInstance<IToolCommandProvider>();

		public override object Header => SR.BackupConfigurationSection_Header;
		public override int Index => 2500;

		public IToolCommand NewParameterFileCommand { get; }

		/// <summary>
		/// A fresh dictionary is built on every read, so it always carries the drive's current
		/// device, with the OpenEditorAfter argument set to false.
		/// </summary>
		public IDictionary<string, object> CommandParameter => new Dictionary<string, object> { { DeviceCommandArg, ParentToolInfo.WorkspaceDrive.Device }, { OpenEditorArg, false } };

		public BackupConfigurationSection(IToolInfo parentToolInfo)
			: base(parentToolInfo)
		{
			NewParameterFileCommand = CommandProvider.GetCommand(NewParameterFileCommandName);
		}
	}
}
