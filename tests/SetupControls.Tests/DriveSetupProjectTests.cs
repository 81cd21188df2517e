using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using FenveZa.ActivityShell.Application.Activities;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Connect.Views.Drive.General.DriveSetup;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Core.MEF;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Setup;
using FenveZa.Setup.Services.Communications;
using FenveZa.Setup.Services.Devices;
using FenveZa.Setup.Services.Instances;
using FenveZa.Setup.Services.Notifications;
using FenveZa.Setup.Settings;
using FenveZa.Setup.Telemetry;
using FenveZa.Setup.Tools;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using FenveZa.Virgo.ProjectActivity.UI;
using Moq;
using ParameterViews.Tests;
using Xunit;

namespace SetupControls.Tests
{
    /// <summary>
    /// Project drives of the sample catalogue with the Drive Setup that 018's device feature gives each new drive, the
    /// setup core as 018's start-up registers it (less the WPF dictionaries it merges into the application) and the
    /// project's view manager (083's activity over 062's, with 018's provider); the shell's online manager, command
    /// manager, ribbon and telemetry are stood in.
    /// </summary>
    [Collection("Core")]
    public class DriveSetupProjectTests
    {
        private static readonly Assembly DriveSetup = typeof(DriveSetupViewInfo).Assembly;

        private static object Internal(string name) => Activator.CreateInstance(DriveSetup.GetType("FenveZa.Connect.Views.Drive.General.DriveSetup." + name, true), true);

        private static async Task<(CompositionContainer, Func<int, int, IDevice>)> Program()
        {
            var provider = await SampleDevices.Catalogue();
            var container = new CompositionContainer(new TypeCatalog(DriveSetup.GetType("FenveZa.Connect.Views.Drive.General.DriveSetup.Features.DriveSetupFeature", true),
                typeof(FenveZa.Connect.Views.Drive.General.DriveSetup.Panels.DriveSetupPanel), typeof(FenveZa.Connect.Views.Drive.General.DriveSetup.Views.DriveSetupViewProvider),
                typeof(FenveZa.Services.Transfer.TransferManager.TransferManager), typeof(FenveZa.Services.UI.ViewManager.ViewManager),
                typeof(FenveZa.Virgo.Project.ProjectWorkspace.Activity.ProjectActivity), typeof(FenveZa.ActivityShell.Application.SettingsWrapper)));
            container.ComposeExportedValue(Mock.Of<IOnlineManager>());
            container.ComposeExportedValue(Mock.Of<ICommandManager>());
            var mainFrame = new Mock<IActivitySwitchCommandFactory>();
            mainFrame.Setup(f => f.CreateActivitySwitchCommand(It.IsAny<IActivity>()))
                .Returns((IActivity activity) => new Mock<Command>(activity.Title, activity.ActivityId, typeof(IActivity)).Object);
            container.ComposeExportedValue(mainFrame.Object);
            container.ComposeExportedValue(new Mock<IRibbonItemFactory> { DefaultValue = DefaultValue.Mock }.Object);
            container.ComposeExportedValue(new Mock<IRibbonManager> { DefaultValue = DefaultValue.Mock }.Object);
            TelemetryProvider.Init(new Mock<ITelemetryTraceManager> { DefaultValue = DefaultValue.Mock }.Object);
            SystemInstances.Initialise(container);
            SystemInstances.ServiceLocator = new MEFServiceLocator(container);
            var instances = new InstanceManager();
            instances.RegisterInstance<IDeviceServices>(new DeviceServices());
            instances.RegisterInstance<INotificationManager>(new NotificationManager());
            instances.RegisterInstance((IAppCommsOperations)Internal("ConnectComm"));
            instances.RegisterInstance((ISettingsManager)Internal("Settings.SettingsManager"));
            instances.RegisterInstance((IWorkspaceDriveLocator)Internal("ConnectWorkspaceDriveLocator"));
            Core.Initialise(instances, "Setup", "inst", "data", "devices", "progdata", "user", new Version(1, 0));
            IDevice NewDrive(int family, int product)
            {
                var drive = SampleDevices.ProjectDrive(provider.GetClassifier(family, product));
                ((CTItem)drive).FilePath = System.IO.Directory.CreateDirectory(SampleDevices.TempFile("Drive" + Guid.NewGuid().ToString("N"))).FullName;
                container.GetExportedValue<IDeviceFeature>().OnDeviceCreation(drive);
                return drive;
            }
            return (container, NewDrive);
        }

        private static IToolInfo Tool(VisualStructure item) => (IToolInfo)typeof(DriveSetupViewInfo).GetProperty("ToolInfo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(item);

        private static string Tree(VisualStructure item) => Tool(item).GetType().Name.Split('`')[0]
            + (item.Children.Any() ? "(" + string.Join(" ", item.Children.Select(Tree)) + ")" : "");

        // The project tree shows the drive with the full Drive Setup (018's DriveVisualStructure) for a drive whose workspace
        // drive is the full one: a GT8 drive such as the M700, not the products the commissioning workflow leaves out (the
        // H300) nor other families (the SD200), which get the hybrid tree. Its Drive Setup items are the workspace's tools
        // as the tree builds them (visible ones): setup (the drive configuration first), Solutions with the PLC-controlled motion and solar pump
        // tools (the M700 is one of their products), scope, terminal and diagnostics.
        [Fact]
        public async Task M700_GetsTheFullDriveSetupTree_WithSolutions_H300AndSD200TheLimitedOne()
        {
            var (_, newDrive) = await Program();
            IWorkspaceDrive Workspace(IDevice drive) => ((CTItem)drive).GetChild<IWorkspaceDriveProvider>().WorkspaceDrive;
            var m700 = newDrive(Products.GT8Family, Products.UnidriveM700);

            var tree = new VisualStructure();
            typeof(DriveSetupViewInfo).GetMethod("BuildTools", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { Workspace(m700).Tools, tree, null });

            Assert.Equal("FullConnectWorkspaceDrive", Workspace(m700).GetType().Name);
            Assert.Equal(new[] { "SetupToolInfo", "SolutionsToolInfo", "WorkspaceScopeToolInfo", "TerminalToolInfo", "DiagnosticsToolInfo" },
                tree.Children.Select(c => Tool(c).GetType().Name));
            Assert.Equal("DriveConfigurationToolInfo", Tool(tree.Children[0].Children[0]).GetType().Name);
            Assert.Equal("SolutionsToolInfo(PLCControlledMotionToolInfo SolarPumpToolInfo)", Tree(tree.Children[1]));
            Assert.Equal("LimitedConnectWorkspaceDrive", Workspace(newDrive(Products.GT8Family, Products.AirH300)).GetType().Name);
            Assert.Equal("LimitedConnectWorkspaceDrive", Workspace(newDrive(5, 2)).GetType().Name);
        }

        // The GT8 project homepage's setup group (095) takes the drive's Drive Setup tools from the project's view manager
        // by category: its workflow the Workspace.DriveSetup tools in index order, the first the drive configuration
        // (which it labels the setup wizard, knowing it by its tool's id), its setup tools button the terminal among
        // others. A button opens its tool: the Drive Setup view on the drive, with that tool active.
        [Fact]
        public async Task M700HomepageSetupGroup_ListsTheDriveSetupTools_AndOpensTheDriveConfiguration()
        {
            var (program, newDrive) = await Program();
            var m700 = newDrive(Products.GT8Family, Products.UnidriveM700);
            var views = program.GetExportedValue<IViewManager>("Virgo.Activity.Project.ViewManager");

            var ribbon = views.GetViewInfos<IProjectRibbonView>(m700).Where(v => ((IDeviceViewInfo)v).IsViewApplicableForDevice(m700)).ToList();
            var workflow = ribbon.Where(v => v.Category == "Workspace.DriveSetup").OrderBy(v => v.CategoryIndex).ToList();
            var wizard = workflow.First();
            var toolInfo = wizard.GetType().GetProperty("ToolInfo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(wizard);
            IView opened = null;
            EventHandler<ViewEventArgs> created = (s, e) => opened = e.View;
            views.ViewCreated += created;
            try
            {
                views.CreateView(wizard, m700, null);
            }
            finally
            {
                views.ViewCreated -= created;
            }
            opened.Initialise();

            Assert.Equal(new Guid("581620B7-CA29-4D25-B73D-5BB2D517B64E"), toolInfo.GetType().GetProperty("Guid").GetValue(toolInfo));
            Assert.Contains(workflow, v => Tool((VisualStructure)v).GetType().Name == "FinaliseToolInfo");
            Assert.Contains(ribbon, v => v.Category == "Terminal");
            Assert.Same(m700, ((IDeviceView)opened).ViewDevice);
            Assert.Same(toolInfo, opened.GetType().GetProperty("ActiveTool").GetValue(opened));
        }

        // A Drive Setup view closed before any tool has become active (no tool opened) closes.
        [Fact]
        public async Task DriveSetupView_ClosedWithNoActiveTool_Closes()
        {
            await Program();
            var view = (IViewEvents)Internal("ViewModels.DriveSetupViewModel");
            var closing = new ViewClosingEventArgs(ViewClosingReason.UserRequested);

            view.OnViewClosing(closing);

            Assert.False(closing.Cancel);
        }
    }
}
