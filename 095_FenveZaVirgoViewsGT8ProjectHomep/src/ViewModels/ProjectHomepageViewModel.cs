/*
 * Supplies the ribbon content of the project homepage for a drive device. Each group (drive
 * commands, user program commands, setup tools, diagnostics views, and parameter and help items)
 * is a property that builds its ribbon items on first read and caches them in a field. Items come
 * from commands found through CommandCommandGroupings and from view infos that the view manager
 * returns, filtered by device and category. Controls are resolved from IoC, and each button is
 * wrapped in its own stack panel. OnViewClosed disposes and clears those caches and the cached
 * services.
 */
using QuaneniaSoftware.Windows.Controls.Ribbon.Input;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Common.Utils;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.ProjectActivity.UI.Ribbon;
using FenveZa.Virgo.Views.GT8.SharedHomepage.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace FenveZa.Virgo.Views.GT8.ProjectHomepage.ViewModels
{
  using Strings = FenveZa.Virgo.Views.GT8.ProjectHomepage.Strings.SR;
  [ExportDashboardDeviceView("Project", DeviceType.Drive)]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  [SupportedDeviceAttribute(DeviceType.Drive,
                            new[] { 0, 7, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67, 68, 11, 12, 13, 14, 5, 29, 1, 2, 3, 4, 6, 31, 32, 17, 16, 15, 18, 24, 25, 26, 27, 28, 70 })]
  [SupportedDeviceAttribute(DeviceType.Compositor)]
  [SupportedDeviceAttribute(DeviceType.Drive)]
  public class ProjectHomepageViewModel : HomepageViewModel
  {
    // Minimum width given to every split button this view model creates.
    protected const double SplitButtonWidth = 80d;
    private const string WorkspaceDriveSetupCategory = "Workspace.DriveSetup";
    // Compared with a view's tool info id in GetDriveRibbonContainer; in a setup workflow, the
    // first matching view is relabelled as the setup wizard.
    private readonly Guid _driveConfigToolId = new Guid("581620B7-CA29-4D25-B73D-5BB2D517B64E");
    private ICommandManager _commandManager;
    private IViewManager _viewManager;
    private IRibbonItemFactory _ribbonItemFactory;
    private IEnumerable<IRibbonItem> _setupTools;
    private IEnumerable<IRibbonItem> _parameterHelpCommands;
    private IEnumerable<IRibbonItem> _driveCommands;
    private IRibbonContainer _diagnosticsCommands;
    private IEnumerable<IRibbonItem> _driveUserProgramCommands;

    // View info names looked up by GetHelpViews; a name the view manager cannot resolve is
    // skipped.
    protected readonly ICollection<string> HelpGroupViewInfoNames = new[]
                                                                    {
                                                                    "Virgo.UI.Views.GT8.DriveHelpView"};

    // Gets the command manager.
    public ICommandManager CommandManager => _commandManager ?? (_commandManager = IoC.TryGetInstance<ICommandManager>());
    // Gets the view manager.
    public IViewManager ViewManager => _viewManager ?? (_viewManager = IoC.TryGetInstance<IViewManager>(ViewManagerName));
    // Gets the ribbon item factory.
    public IRibbonItemFactory RibbonItemFactory => _ribbonItemFactory ?? (_ribbonItemFactory = IoC.TryGetInstance<IRibbonItemFactory>());

    // Gets the setup tools views.
    public IEnumerable<IRibbonItem> SetupToolsViews => _setupTools ?? (_setupTools = GetSetupToolsViews());

    // Diagnostics tools from four view categories in one horizontal container, built once; scope
    // views are moved to the front as they are added.
    public IRibbonContainer DiagnosticsViews => _diagnosticsCommands ?? (_diagnosticsCommands = GetDriveRibbonContainer(new[]
                                                                                                                            {
                                                                                                                            "StandaloneScope", "Scope", "Root.Diagnostics",
                                                                                                                            "Workspace.Diagnostics"}));

    // Parameter and block-diagram split buttons followed by help view buttons, built once.
    public IEnumerable<IRibbonItem> ParameterAndHelpCommands => _parameterHelpCommands ?? (_parameterHelpCommands = GetParameterCommandsAndHelp());

    // One stacked button per homepage drive command, with the device as command parameter; cached
    // until OnViewClosed.
    public IEnumerable<IRibbonItem> DriveCommands => _driveCommands ?? (_driveCommands = BuildElements(CommandCommandGroupings.HomepageDriveCommandNames, new CommandContext(this, Device)));

    public IEnumerable<IRibbonItem> DriveUserProgramCommands =>
      _driveUserProgramCommands ?? (_driveUserProgramCommands = BuildElements(CommandCommandGroupings.HomepageDriveUserProgCmdNames, new CommandContext(this, Device)));

    // True only when the device exposes parameter access and returns a non-null OupStatus
    // parameter; any other device reports false.
    public bool SupportsDriveUserProgram => (Device as IDeviceParameterAccessor)?.Parameter("OupStatus") != null;

    // Resolves commandNames to Command instances and gives each its own stack panel, so the result
    // holds one element per command in the order GetCommands yields them. With
    // addParametersSplitButtons, a parameter-listing split button and then a block-diagram split
    // button are appended, each only when it ends up with items.
    private IEnumerable<IRibbonItem> BuildElements(IEnumerable<string> commandNames, CommandContext commandContext, bool addParametersSplitButtons = false)
    {
      var elements      = new List<IRibbonItem>();

      foreach (var command in CommandCommandGroupings.GetCommands(commandNames, commandContext).OfType<Command>())
      {
        IRibbonButtonControl button = null;
        // A new stack panel is resolved per command, so each button sits in its own panel.
        var                  par    = IoC.GetInstance<IRibbonStackPanel>();

        if (command.IsCheckable)
        {
          // Checkable commands become toggle buttons whose parameter wraps the device in a
          // CheckableCommandParameter tag; plain buttons receive the device itself.
          button                 = RibbonItemFactory.Create<IRibbonToggleButtonControl>(command);
          button.CommandParameter = new CheckableCommandParameter {Tag = Device};
        }
        else
        {
          button                 = RibbonItemFactory.Create<IRibbonButtonControl>(command);
          button.CommandParameter = Device;
        }

        button.Margin = new Margin(5);
        par.Children.Add(button as UIElement);
        elements.Add(par);
      }

      if (addParametersSplitButtons)
      {
        // Both split buttons are resolved with TryGetInstance and are configured only when the
        // resolved object is also a UIElement.
        var panel1 = IoC.TryGetInstance<IRibbonStackPanel>();
        var parTemp = IoC.TryGetInstance<IRibbonFilteredMenuSplitButton>(); // Typed as different IRibbonX because they are generic temporarily
        if (parTemp is UIElement p)
        {
          parTemp.InitialiseAsParameterListing(Device);
          parTemp.MinWidth = SplitButtonWidth;
          panel1.Children.Add(p);
        }

        // An empty parameter listing adds nothing, so a device with no listed parameters gets no
        // parameter split button.
        if (parTemp != null && parTemp.HasItems)
        {
          elements.Add(panel1);
        }

        // panel2 starts as panel1 and is replaced by a fresh panel only when a block-diagram
        // button is resolved.
        var panel2  = panel1;
        var diagTemp = IoC.TryGetInstance<IRibbonFilteredMenuSplitButton>();
        if (diagTemp is UIElement d)
        {
          panel2 = IoC.TryGetInstance<IRibbonStackPanel>();
          diagTemp.InitialiseAsBlockDiagram(Device);
          diagTemp.MinWidth = SplitButtonWidth;
          panel2.Children.Add(d);
        }

        if (diagTemp != null && diagTemp.HasItems)
        {
          elements.Add(panel2);
        }
      }

      return elements;
    }

    // Builds a horizontal container of view-launch buttons for the drive's views whose category is
    // in categories, ordered by CategoryIndex. A device that is not an IDrive, or has no valid
    // views, yields the empty container. With isSetupWorkflow, the first view whose tool id
    // matches _driveConfigToolId is labelled as the setup wizard, and arrow images are placed
    // between the buttons.
    private IRibbonContainer GetDriveRibbonContainer(string[] categories, bool isSetupWorkflow = false)
    {
      var container = IoC.TryGetInstance<IRibbonContainer>();
      container.Orientation = Orientation.Horizontal;

      var device = Device;
      if (device is IDrive d)
      {
        // Deferred query of the views valid for the drive, sorted by CategoryIndex; Any and the
        // loop below each evaluate it.
        var filteredViews = ViewManager.GetViewInfos<IProjectRibbonView>(d).Where(v => ViewHelpers.IsValidViewForDevice(v as IDeviceViewInfo, d)).OrderBy(v => v.CategoryIndex);

        if (filteredViews.Any())
        {
          var navigateCommand = d.GetViewLaunchCommand();
          // Local flag so that only the first matching view gets the wizard label; later matches
          // keep their own text.
          var doWorkflow      = isSetupWorkflow;

          foreach (IProjectRibbonView view in filteredViews.Where(v => categories.Contains(v.Category)))
          {
            // build the tool button
            var     btn   = ViewHelpers.CreateViewButton(new ViewInfoContext(view, Device));
            var     text  = view.Text;
            bool _;
            if (doWorkflow && GetToolInfoId(view, out _) == _driveConfigToolId)
            {
              // setup workflow
              text       = Strings.SetupWizardButton_Title;
              doWorkflow = false;
            }

            btn.Label                 = text;
            btn.ImageUri              = view.ImageUri;
            // Every button shares the drive's view launch command.
            btn.Command               = navigateCommand;
            btn.Margin                = new Margin(5);

            if(btn is UIElement stackPanelGroupButton)
            {
              stackPanelGroupButton.Focusable = false;
              var stack = IoC.TryGetInstance<IRibbonStackPanel>();
              stack.Children.Add(stackPanelGroupButton);

              // Scope views are inserted at index 0, so they precede all other categories; several
              // scope views end up in the reverse of their sorted order.
              if (view.Category == "Scope" || view.Category == "StandaloneScope")
              {
                container.Children.Insert(0, stack as UIElement);
              }
              else
              {
                container.AddChild(stack as UIElement);
              }
            }
          }

          // add next setup arrows
          if (isSetupWorkflow)
          {
            // count is the number of gaps between children. With three buttons, count is 2 and
            // arrows go in at index 1 and then 3, giving button, arrow, button, arrow, button;
            // with two or fewer children no arrows are added.
            var count = container.Children.Count - 1;
            if (count >= 2)
            {
              var index = 1;
              for (var i = 0; i < count; i++)
              {
                container.InsertChild(index, GetWorkflowNextArrow());
                index += 2;
              }
            }
          }
        }
      }

      return container;
    }

    // Small arrow image placed between setup workflow buttons.
    private UIElement GetWorkflowNextArrow()
    {
      var icon = IoC.TryGetInstance<IRibbonImage>();
      icon.ImageUri    = PackUriHelper.CreateAssemblyRelativeUri("Images/WorkflowNextArrow.png");
      icon.ImageWidth  = 14d;
      icon.ImageMargin = new Thickness(1, 0, 1, 0);
      return icon as UIElement;
    }

    // Split buttons come first, then help buttons; BuildElements gets a null CommandContext here
    // for the ParameterGroupCommandNamesHomepage commands.
    private IEnumerable<IRibbonItem> GetParameterCommandsAndHelp()
    {
      var commandsAndHelpViews = new List<IRibbonItem>();

      // add parameter split button and block diagram split button
      commandsAndHelpViews.AddRange(BuildElements(CommandCommandGroupings.ParameterGroupCommandNamesHomepage, null, true));

      // add help views
      var helpViews = GetHelpViews();
      commandsAndHelpViews.AddRange(helpViews);
      return commandsAndHelpViews;
    }

    // Reads the non-public ToolInfo instance property by reflection, then its public Guid
    // property. hasToolInfo is true whenever ToolInfo is non-null, even if no Guid is found;
    // Guid.Empty is returned when either property is missing or the value is not a Guid.
    private Guid GetToolInfoId(IProjectRibbonView view, out bool hasToolInfo)
    {
      hasToolInfo = false;
      var toolInfo = view.GetType().GetProperty("ToolInfo", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(view);
      if (toolInfo != null)
      {
        hasToolInfo = true;
        var guid = toolInfo.GetType().GetProperty("Guid")?.GetValue(toolInfo);
        if (guid is Guid)
        {
          return (Guid)guid;
        }
      }
      return Guid.Empty;
    }

    // The setup workflow container comes first when it has items; it then gets a rounded border,
    // and the following split button takes the solutions title and image instead of the setup
    // tools ones. The split button covers the setup tools, simulated encoder and terminal
    // categories and is added only when it has items.
    private IEnumerable<IRibbonItem> GetSetupToolsViews()
    {
      var elements          = new List<IRibbonItem>();
      var isSetupWorkflow   = false;
      var filteredContainer = GetDriveRibbonContainer(new[] {WorkspaceDriveSetupCategory}, true);
      if (filteredContainer.HasItems)
      {
        filteredContainer.ContainerBorderThickness = new Thickness(1.0);
        filteredContainer.ContainerCornerRadius    = new CornerRadius(5);
        filteredContainer.ContainerMargin          = new Thickness(0, 0, 5, 0);
        elements.Add(filteredContainer);
        isSetupWorkflow = true;
      }

      var stack              = IoC.TryGetInstance<IRibbonStackPanel>();
      var setupToolthSplitButton = IoC.TryGetInstance<IRibbonDeviceViewSplitButton>();
      if (setupToolthSplitButton is UIElement e)
      {
        var text     = isSetupWorkflow ? Strings.SolutionsToolsSplitButton_Title : Strings.SetupToolsSplitButton_Title;
        var imageUri = isSetupWorkflow ? "Images/Solutions.png" : "Images/SetupTools.png";
        setupToolthSplitButton.Initialise(Device as IDrive, new[]
                                                            {"Root.SetupTools", "SimulatedEncoder", "Terminal"}, text);
        setupToolthSplitButton.ImageSourceLarge = new BitmapImage(PackUriHelper.CreateAssemblyRelativeUri(imageUri));
        setupToolthSplitButton.MinWidth         = SplitButtonWidth;
        stack.Children.Add(setupToolthSplitButton as UIElement);
      }

      if (setupToolthSplitButton != null && setupToolthSplitButton.HasItems)
      {
        elements.Add(stack);
      }

      return elements;
    }

    // Each help view found gets its own stack panel and a button that passes the view info to the
    // device's view launch command.
    private IEnumerable<IRibbonItem> GetHelpViews()
    {
      var elements = new List<IRibbonItem>();
      foreach (var n in HelpGroupViewInfoNames)
      {
        var view = ViewManager.GetViewInfo<IViewInfo>(n);
        if (view != null)
        {
          var stack  = IoC.GetInstance<IRibbonStackPanel>();
          var button = ViewHelpers.CreateViewButton(view);
          button.Command          = Device.GetViewLaunchCommand();
          button.CommandParameter = view;
          stack.Children.Add(button as UIElement);
          elements.Add(stack);
        }
      }

      return elements;
    }

    protected override string ViewManagerName => "Virgo.Activity.Project.ViewManager";

    // These names match the Export contract names on ProjectViewInfoFinder and
    // ProjectCommandFinder.
    protected override string ViewInfoFinderName => "Virgo.Views.GT8.ProjectHomepage.ViewInfoFinder";

    protected override string CommandFinderName => "Virgo.Views.GT8.ProjectHomepage.CommandFinder";

    // Called when the view is closed.
    public override void OnViewClosed()
    {
      // Disposes the cached item lists and clears every lazily built field, so if the view is
      // shown again each property resolves its services and rebuilds its items.
      ListDispose(_driveCommands);
      ListDispose(_parameterHelpCommands);
      ListDispose(_setupTools);
      ListDispose(_driveUserProgramCommands);
      _driveCommands           = null;
      _parameterHelpCommands   = null;
      _setupTools              = null;
      _diagnosticsCommands     = null;
      _driveUserProgramCommands = null;
      _viewManager             = null;
      _ribbonItemFactory       = null;
      _commandManager          = null;
      base.OnViewClosed();
    }
  }
}
