namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.DriveConfiguration
{
    using System;
    
    using FenveZa.Setup.Tools;

	/// <summary>
	/// Factory for the drive configuration tool, a child of the setup tool factory.
	/// DriveConfigurationToolInfo returns DriveConfigurationGuid as its Guid, so the factory and
	/// its tool share one identity.
	/// </summary>
	public class DriveConfigurationToolFactory : ToolFactory
	{
        /// <summary>
        ///  DriveConfiguration tool factory's GUID.
        /// </summary>
        public static Guid DriveConfigurationGuid { get; } = new Guid("{581620B7-CA29-4D25-B73D-5BB2D517B64E}");

        public DriveConfigurationToolFactory() : base(DriveConfigurationGuid)
        {
		}
        
        /// <summary>
        /// <para>GUID of this tools's parent tool factory.</para>
        /// </summary>
		public override Guid ParentFactoryGuid => SetupToolFactory.SetupToolGuid;

        /// <summary>
        /// <para>Returns a new instance of DriveConfigurationToolInfo.</para>
        /// </summary>
		public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
		{
			return new DriveConfigurationToolInfo(device);
		}
	}
}
