/*
 * Registers the limits tool under LimitsToolGuid, places it under the setup tool factory, and
 * creates one LimitsToolInfo for each workspace drive.
 */
namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Limits
{
    using System;

    using FenveZa.Setup.Tools;
    using FenveZa.Setup.Workspaces.DriveSetup.Properties;

	internal class LimitsToolFactory : ToolFactory
	{
		internal static Guid LimitsToolGuid = new Guid("{B531E80A-E04F-402E-9820-3E0A291F8936}");

		public LimitsToolFactory() : base(LimitsToolGuid)
		{
		}
		public override Guid ParentFactoryGuid => SetupToolFactory.SetupToolGuid; 

		public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
		{
			return new LimitsToolInfo(device);
		}
	}
}
