using System;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools
{
  /// <summary>
  /// tool factory for Setup driveTools
  /// </summary>
  class SetupToolFactory : ToolFactory, IDriveSetupToolFactory
  {
    /// <summary>
    /// Setup guid from configs
    /// </summary>
    internal static Guid SetupToolGuid = new Guid("{C4D16BE3-5396-4BE1-9799-919123949561}");

    /// <summary>
    /// Initializes a new instance of the <see cref="SetupToolFactory" /> class.
    /// </summary>
    public SetupToolFactory()
      : base(SetupToolGuid)
    {
    }


    /// <summary>
    /// Creates the tool information used to display the tool in the user interface.
    /// </summary>
    public override IToolInfo CreateToolInfo(IWorkspaceDrive device)
    {
      // SetupToolInfo reports SetupToolGuid from this class as its Guid, so factory and info share
      // one id; each call builds a new info for the given drive.
      return new SetupToolInfo(device);
    }
  }
}
