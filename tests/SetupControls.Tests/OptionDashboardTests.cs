using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading.Tasks;
using FenveZa.ActivityShell.Application.Activities;
using FenveZa.ActivityShell.Commands;
using FenveZa.Connect.Views.Drive.General.DriveSetup.Commands;
using FenveZa.Core;
using FenveZa.Core.MEF;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Services.Devices.Commands;
using FenveZa.Services.TransferManager.UI.Commands;
using FenveZa.Services.TransferManager.UI.Dialogs;
using FenveZa.Services.UI.ViewManager;
using FenveZa.Services.UI.ViewManager.DefaultProvider;
using FenveZa.Services.UI.Views;
using FenveZa.Setup;
using FenveZa.Setup.Commands;
using FenveZa.Setup.Services.Instances;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Options;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT;
using FenveZa.Slots;
using FenveZa.Virgo.ProjectActivity.UI;
using Moq;
using ParameterViews.Tests;
using Xunit;

namespace SetupControls.Tests
{
    // A module's dashboard, opened from the drive setup tool tree as 018's full workspace drive builds it, and found as
    // 018's view finds an option's tool (by the tool's guid and the option it is for).
    [Collection("Core")]
    public class OptionDashboardTests
    {
        private static readonly Guid Dashboard = new Guid("{EBADC6F0-B9C5-4D0C-ADB7-FCAC780DEDAC}");

        // The shell as 018's command provider meets it through IoC: the command manager in the project activity, holding
        // the commands 044 and 059 export that the dashboards name (their command bindings are WPF, so they join its
        // collection directly), and the project activity's view manager, which the provider falls back to. Composed once:
        // the provider and its view fallback keep what IoC gave them first.
        private static readonly Lazy<CompositionContainer> Shell = new Lazy<CompositionContainer>(() =>
        {
            var container = new CompositionContainer(new TypeCatalog(typeof(CommandManager), typeof(ViewManager), typeof(MEFViewProvider)));
            var project = Mock.Of<IActivity>(a => a.ActivityId == "Virgo.Activity.Project");
            container.ComposeExportedValue(Mock.Of<IActivityManager>(a => a.DefaultActivity == project));
            container.ComposeExportedValue(Mock.Of<IActivitySwitcher>());
            var views = container.GetExportedValue<IViewManager>();
            views.Initialise<IProjectActivityView>();
            container.ComposeExportedValue("Virgo.Activity.Project.ViewManager", views);
            var transfers = typeof(DeployFPGAFirmwareCommand).Assembly;
            var commands = new CompositionContainer(new TypeCatalog(typeof(DefaultOptionCommand), typeof(ResetDeviceCommand), typeof(DeployFPGAFirmwareCommand),
                transfers.GetType("FenveZa.Services.TransferManager.UI.Commands.DeleteUserProgramCommand", true), typeof(TransferFileOpener)));
            container.GetExportedValue<ICommandManager>().Commands.AddRange(commands.GetExportedValues<Command>());
            return container;
        });

        public OptionDashboardTests()
        {
            SystemInstances.Initialise(Shell.Value);
            SystemInstances.ServiceLocator = new MEFServiceLocator(Shell.Value);
            var instances = new InstanceManager();
            Core.Initialise(instances, "Setup", "inst", "data", "devicedata", "progdata", "user", new System.Version(1, 0));
            // As 018's ConnectStartupHandler registers it.
            instances.RegisterInstance<IToolCommandProvider>(new ToolCommandProvider());
        }

        private static IToolCollection Tools(IDevice device)
        {
            var drive = new Mock<IWorkspaceDrive>();
            drive.Setup(d => d.Device).Returns(device);
            drive.Setup(d => d.DeviceDataFolder).Returns(System.IO.Path.GetTempPath());
            var tools = new ToolCollection(drive.Object);
            drive.Setup(d => d.Tools).Returns(tools);
            tools.PopulateTools<IDriveSetupToolFactory>();
            return tools;
        }

        // The sample SD200 as the project makes it, with the SafetyIO module in slot 1: the slot's dashboard is for the
        // module and lists, in its order, the shell commands available for the module. Of those it names, only the reset
        // is: the drive's comms menu for slot 1 holds a visible ModuleReset, but its module menu no ModuleDefault (default),
        // and the module is neither a fieldbus with FPGA firmware nor an MCi module (user program); no part defines the web
        // page or program deploy commands, nor a view of those ids.
        [Fact]
        public async Task OptionModule_OpensADashboard_ListingTheCommandsAvailableForIt()
        {
            var provider = await SampleDevices.Catalogue();
            var device = SampleDevices.ProjectDrive(provider.GetClassifier(5, 2, 0));
            var module = device.SetOption(1, provider.GetClassifier(Products.SafetyFamily, 502, 0));
            var tools = Tools(device);

            var info = tools.FindTool(Dashboard, module);

            Assert.Same(tools.FindTool(OptionsToolFactory.OptionsToolGuid).Children.Single().Children.Single(), info);
            var dashboard = Assert.IsType<DefaultOptionDashboard>(info.Content);
            Assert.Same(module, dashboard.Device);
            Assert.Equal(new[] { "ResetDeviceCommand" }, dashboard.Commands.Select(c => c.InternalName));
        }

        // An EtherCAT module (the sample data has none: a drive holding one in slot 1 is made here) gets the EtherCAT
        // dashboard, which finds the module's object viewer among the drive's tools.
        [Fact]
        public void EtherCatModule_GetsTheEtherCatDashboard_WithItsObjectViewer()
        {
            var device = new Mock<IDrive>();
            var module = Mock.Of<IOption>(m => m.Classifier == new Classifier(DeviceType.Option, Products.FieldBusFamily, 435, -1, null, null)
                && m.Type == DeviceType.Option && m.SlotNumber == 1 && m.ParentDrive == device.Object);
            var slot = Mock.Of<ISlot>(s => s.Number == 1 && s.SlotType == SlotType.Standard && s.Device == module);
            device.Setup(d => d.Classifier).Returns(new Classifier(DeviceType.Drive, 5, 2, -1, null, null));
            device.Setup(d => d.Mode).Returns(new Mode("RFC-A", 2));
            device.Setup(d => d.Slots).Returns(new[] { slot });
            device.Setup(d => d.Slot(1)).Returns(slot);
            var tools = Tools(device.Object);

            var info = tools.FindTool(Dashboard, module);

            var dashboard = Assert.IsType<EtherCATOptionDashboard>(info.Content);
            Assert.Same(module, dashboard.Device);
            Assert.Same(tools.Tools.OfType<EtherCATObjectViewerToolInfo>().Single(), dashboard.CANopenViewer);
        }
    }
}
