using System;
using FenveZa.Common.Utils;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools
{
  /// <summary>
  /// Tool info for the setup tool
  /// </summary>
  class SetupToolInfo : ToolInfoBase
  {
    public override ToolType ToolType => ToolType.FlyoutLeft;
    /// <summary>
    /// Gets the image URI for small size images of the driveTools.
    /// </summary>
    /// <value>
    /// The image URI.
    /// </value>
    public override Uri ImageUri
    {
      get { return PackUriHelper.CreateAssemblyRelativeUri("Resources/Images/Setup.png"); }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SetupToolInfo" /> class.
    /// </summary>
    /// <param name="device">The device.</param>
    public SetupToolInfo(IWorkspaceDrive device)
      : base(device)
    {
      // Set after the base constructor has already populated the children and checked their
      // status, so the header is not yet set during those steps.
      Header = FenveZa.Setup.Workspaces.DriveSetup.Properties.SR.SetupToolInfo_Header;
    }

    #region Properties
    /// <summary>
    /// Gets the GUID used to uniquely identify driveTools of this type.
    /// </summary>
    /// <value>
    /// The unique identifier.
    /// </value>
    public override Guid Guid => SetupToolFactory.SetupToolGuid;

    /// <summary>
    /// Gets the category of this driveTools
    /// </summary>
    /// <value>
    /// The category.
    /// </value>
    public override string Category => DriveSetupWorkspace;

    /// <summary>
    /// Gets the index, used to sort driveTools
    /// </summary>
    /// <value>
    /// The index.
    /// </value>
    public override Int32 Index => 15;

    #endregion
    /// <summary>
    /// Has no content of its own, so Content stays null and IsToolCreated false; the entry's
    /// children are built from the factories registered under SetupToolGuid.
    /// </summary>
    protected override ITool CreateTool()
    {
      return null;
    }
  }
}
