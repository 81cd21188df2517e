namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.References
{
    using System;
    
    using FenveZa.Setup.Tools;
    using FenveZa.Setup.Workspaces.DriveSetup.Properties;

	/// <summary>
	/// Factory for the References tool, registered under the setup tool factory. ReferencesToolInfo
	/// reports this same ReferencesGuid as its own Guid, which ties the info back to this factory.
	/// </summary>
	public class ReferencesToolFactory : ToolFactory
	{
        /// <summary>
        /// <para>ReferencesToolFactory's constructor.</para>
        /// </summary>
		public ReferencesToolFactory() : base(ReferencesGuid)
		{
		}

        /// <summary> 
        ///  ReferencesToolFactory's GUID.
        /// </summary> 
        public static Guid ReferencesGuid { get; } = new Guid("{022BE17F-9441-4013-8341-FBE70C4C14D4}");

        /// <summary>
        /// <para>GUID of this tools's parent tool factory.</para>
        /// </summary>
        public override Guid ParentFactoryGuid => SetupToolFactory.SetupToolGuid; 

        /// <summary>
        /// <para>Returns a new instance of ReferencesToolInfo.</para>
        /// </summary>
		public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
		{
			return new ReferencesToolInfo(device);
		}
	}
}
