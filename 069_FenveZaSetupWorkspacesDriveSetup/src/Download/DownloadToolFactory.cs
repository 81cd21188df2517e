/*
 * Registers the download tool under a fixed identifier beneath the setup tool's factory. It
 * creates the tool info for each drive and adds the export startup list command to the tool
 * commands.
 */
using System;
using System.Collections.Generic;
using FenveZa.Setup.Commands;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT.Commands;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Download
{
	public class DownloadToolFactory : ToolFactory, IDriveSetupToolFactory
	{
		/// <summary>
		/// DownloadToolInfo returns this same value as its Guid, which ties the info to this
		/// factory.
		/// </summary>
		public static Guid DownloadToolGuid = new Guid("{3A322B81-0947-4679-A55D-4F94A72E838B}");

		public override Guid ParentFactoryGuid => SetupToolFactory.SetupToolGuid;

		public DownloadToolFactory()
			: base(DownloadToolGuid)
		{
		}

		public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
		{
			return new DownloadToolInfo(device);
		}

		public override IEnumerable<IToolCommand> GetToolCommands()
		{
			return new IToolCommand[]
			{
				new ExportStartupListCommand()
			};
		}
	}
}
