using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Setup.Tools;
using FenveZa.Setup.ViewModels;
using NLog;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools
{
  /// <summary>
  /// A simple bit of UI to use in a driveTools panel.
  /// </summary>
  public abstract class ToolInfoBase : PropertyChangedBase, IToolInfo
  {
    /// <summary>
    /// Constant for NoTool.
    /// </summary>
    public const string LogicalNode = "NoTool";


    /// <summary>
    /// Setup workspace
    /// </summary>
    protected const string DriveSetupWorkspace = "Workspace.DriveSetup";

    /// <summary>
    /// Diagnostic workspace
    /// </summary>
    protected const string DiagnosticsWorkspace = "Workspace.Diagnostics";

    /// <summary>
    /// Gets a value indicating whether the driveTools is enabled.
    /// </summary>
    private bool _enabled;

    /// <summary>
    /// Gets a value indicating whether the driveTools is visible.
    /// </summary>
    private bool _visible;

    /// <summary>
    /// The header.
    /// </summary>
    private object _header;

    /// <summary>
    /// The content.
    /// </summary>
    private ITool _content;

    /// <summary>
    /// The context.
    /// </summary>
    private object _context;

    /// <summary>
    /// The is selected
    /// </summary>
    private bool _isSelected;

    ///<summary>
    /// Initialises a new instance of the <see cref="ToolInfoBase" /> class.
    /// </summary>
    /// <param name="device">The device.</param>
    /// <param name="option">The option.</param>
    protected ToolInfoBase(IWorkspaceDrive device, IDevice option)
      : this(device)
    {
      // Runs after the chained constructor, so Context is first the drive's device and only then
      // the option; the children were populated while Context was still the device.
      Context = option;
    }

    /// <summary>
    /// Initialises a new instance of the <see cref="ToolInfoBase"/> class.
    /// </summary>
    /// <param name="device">The device.</param>
    protected ToolInfoBase(IWorkspaceDrive device)
    {
      // Visible and Enabled start true; derived CheckToolStatus overrides, run later in this
      // constructor, may change them.
      Visible = true;
      Enabled = true;
      WorkspaceDrive = device;
      // The drive must not be null here. The subscription keeps this info reachable for as long as
      // the drive holds the event.
      WorkspaceDrive.CheckDriveConfiguration += (sender, args) => CheckToolStatus();

      Context = device?.Device;

      // Runs inside the base constructor, before any derived constructor body, so Guid and the
      // factory checks must not depend on fields the derived class sets.
      PopulateChildren();
    }

    #region Methods

    /// <summary>
    /// Creates and initialises the tool
    /// </summary>
    private ITool CreateAndInitialiseTool()
    {
      // May return null; Content then stays null and CreateTool runs again on the next access.
      var result = CreateTool();

      // handle all the initialising of the view here rather than in the View itself
      if (result is IControlOnNotify notify) { notify.OnControlInitialised(); }

      return result;
    }

    /// <summary>
    /// Checks the status of the ToolInfo according to drive settings, drive State and drive config status.
    /// </summary>
    public virtual void CheckToolStatus()
    {
      foreach (var child in Children) { child.CheckToolStatus(); }
    }

    /// <summary>
    /// Clears the driveTools.
    /// </summary>
    public virtual void ClearTool()
    {
      ClearTool(true);
    }

    /// <summary>
    /// Clears the driveTools.
    /// </summary>
    /// <param name="clearChildTools">if set to <c>true</c> also clear the child tools.</param>
    protected void ClearTool(bool clearChildTools)
    {
      // The control is told it is closing before the reference is dropped; children are then
      // cleared depth first.
      if (_content is IControlOnNotify notify) { notify.OnControlClosed(); }

      if (clearChildTools)
      {
        foreach (var driveToolInfo in Children.OfType<ToolInfoBase>()) { driveToolInfo.ClearTool(); }
      }

      // The next read of Content creates a new tool.
      _content = null;
    }

    /// <summary>
    /// Populates the children.
    /// </summary>
    private void PopulateChildren()
    {
      var children = new List<IToolInfo>();

      // Child tools come from the factories registered under this info's Guid. Each child's
      // constructor does the same, so the whole tree is built recursively.
      foreach (var toolFactory in ToolManager.Instance.GetToolFactories<IToolFactory>(Guid))
      {
        // Unsupported devices and null tool infos are skipped instead of being added as empty
        // entries.
        if (!toolFactory.IsToolSupported(WorkspaceDrive.Device)) { continue; }

        var tool = toolFactory.CreateToolInfo(WorkspaceDrive);

        if (tool == null) { continue; }

        if (tool is ToolInfoBase toolInfo) { toolInfo.Parent = this; }

        children.Add(tool);
      }

      // OrderBy is stable, so children with the same Index keep factory order.
      foreach (var tool in children.OrderBy(l => l.Index))
      {
        InternalChildren.Add(tool);
      }

      // Status is checked once the children exist; later checks come from CheckDriveConfiguration.
      CheckToolStatus();
    }

    /// <summary>
    /// Indicates whether the drive supports feedback.
    /// </summary>
    protected bool DriveSupportFeedback()
    {
      // False when the parameter is missing or hidden.
      return WorkspaceDrive.Device.Parameter("P1SpeedFeedback")?.Visible ?? false;
    }

    #endregion


    #region Abstract members

    /// <summary>
    /// Gets the GUID used to uniquely identify driveTools of this type.
    /// </summary>
    /// <value>
    /// The unique identifier of the driveTools.
    /// </value>
    public abstract Guid Guid { get; }

    /// <summary>
    /// Gets the category of this driveTools
    /// </summary>
    /// <value>
    /// The category.
    /// </value>
    public abstract string Category { get; }

    /// <summary>
    /// Gets the index, used to sort driveTools
    /// </summary>
    /// <value>
    /// The index.
    /// </value>
    public abstract int Index { get; }

    /// <summary>
    /// Creates the driveTools.
    /// </summary>
    /// <returns>Tool.</returns>
    protected abstract ITool CreateTool();

    #endregion

    #region Properties

    protected static ILogger Logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Gets the image URI for small size images of the driveTools.
    /// </summary>
    /// <value>
    /// The image URI.
    /// </value>
    public virtual Uri ImageUri => null;

    public IToolInfo Parent { get; internal set; }

    public virtual ToolType ToolType => ToolType.FlyoutLeft;

    public virtual ToolLocation ToolLocation => ToolLocation.Workspace;

    public virtual ToolOnlineMode OnlineMode => ToolOnlineMode.Both;

    /// <summary>
    /// Gets or sets the drive workspace to this driveTools info
    /// </summary>
    public IWorkspaceDrive WorkspaceDrive { get; }

    public bool IsSelected
    {
      get => _isSelected;
      set
      {
        if (value == _isSelected)
        {
          return;
        }

        _isSelected = value;
        OnPropertyChanged();
      }
    }

    public virtual string HelpSource => "setup";

    /// <summary>
    /// Gets the help identifier.
    /// </summary>
    /// <value>
    /// The help identifier.
    /// </value>
    public virtual string HelpId => string.Empty;

    /// <summary>
    /// Gets a value indicating whether [driveTools created].
    /// </summary>
    /// <value>
    /// <c>true</c> if [driveTools created]; otherwise, <c>false</c>.
    /// </value>
    public bool IsToolCreated => _content != null;

    /// <summary>
    /// Gets or sets a value indicating whether the driveTools is enabled.
    /// </summary>
    /// <value>
    /// <c>true</c> if enabled; otherwise, <c>false</c>.
    /// </value>
    public bool Enabled
    {
      get => _enabled;
      set
      {
        if (value == _enabled)
        {
          return;
        }

        _enabled = value;
        OnPropertyChanged();
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the driveTools is visible.
    /// </summary>
    /// <value>
    /// <c>true</c> if visible; otherwise, <c>false</c>.
    /// </value>
    public bool Visible
    {
      get => _visible;
      set
      {
        if (value == _visible)
        {
          return;
        }

        _visible = value;
        OnPropertyChanged();
      }
    }

    /// <summary>
    /// Gets or sets the header.
    /// </summary>
    /// <value>
    /// The header.
    /// </value>
    public object Header
    {
      get => _header;
      protected set
      {
        if (Equals(value, _header))
        {
          return;
        }

        _header = value;
        OnPropertyChanged();
      }
    }

    /// <summary>
    /// Gets or sets the context.
    /// </summary>
    /// <value>
    /// The context.
    /// </value>
    public object Context
    {
      get => _context;
      protected set
      {
        if (Equals(value, _context))
        {
          return;
        }

        _context = value;
        OnPropertyChanged();
      }
    }

    /// <summary>
    /// Gets the children.
    /// </summary>
    /// <value>
    /// The children.
    /// </value>
    public IEnumerable<IToolInfo> Children => InternalChildren;

    /// <summary>
    /// Gets the internal children collection
    /// </summary>
    /// <value>
    /// The internal children.
    /// </value>
    protected ObservableCollection<IToolInfo> InternalChildren { get; } = new ObservableCollection<IToolInfo>();

    /// <summary>
    /// Gets the driveTools.
    /// </summary>
    /// <value>
    /// The driveTools.
    /// </value>
    public ITool Content => _content ?? (_content = CreateAndInitialiseTool());

    #endregion

    /// <summary>
    /// Returns null unless a derived tool overrides it.
    /// </summary>
    public virtual IToolSection GetSection(Guid requestingToolGuid)
    {
      return null;
    }
  }
}
