/*
 * Factory for the programs tool under the slot root. IsToolSupported returns false for any device,
 * and CreateToolInfo builds a ProgramsToolInfo.
 */
using System;
using FenveZa.Common.Utils;
using FenveZa.Devices;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Properties;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.MCi;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.MCi
{
	internal class ProgramsToolFactory : ToolFactory, IDriveSetupToolFactory
	{
		public override Guid ParentFactoryGuid => SlotRootToolInfo.SlotToolGuid;

		/// <summary>
		/// ProgramsToolInfo.Guid returns this same value, linking the info back to this factory.
		/// </summary>
		internal static Guid ProgramsToolGuid = new Guid("{D1296C0A-BBF8-4D0A-B12E-3DDC8849F793}");

		public ProgramsToolFactory()
			: base(ProgramsToolGuid)
		{
		}

		public override Boolean IsToolSupported(IDevice device)
		{
		    return false;
		}

		public override IToolInfo CreateToolInfo(IWorkspaceDrive device, IDevice option)
		{
			return new ProgramsToolInfo(device, option);
		}
	}
}
