using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.Commands;
using FenveZa.Core;
using FenveZa.Core.MEF;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Database;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.Project.Slots.Management;
using FenveZa.Virgo.Views.Common.ProjectDashboard.ViewModels;
using FenveZa.Virgo.Views.Common.SharedDashboard.Tools;
using FenveZa.Virgo.Views.Common.SharedDashboard.ViewModels;
using FenveZa.Virgo.Views.GT8.ProjectHomepage.Imports;
using FenveZa.Virgo.Views.GT8.ProjectHomepage.ViewModels;
using FenveZa.Virgo.Views.GT8.SharedHomepage.ViewModels;
using Moq;
using Moq.Protected;
using ParameterViews.Tests;
using Xunit;

namespace Dashboards.Tests
{
    // Mono has no WPF: the shell's commands are RoutedCommands, the command manager holds WPF bindings, the
    // dashboard shows the drive's ImageSource and the ribbon items are UIElements; stood in as the assembly loads.
    internal static class WpfStandIn
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register() => ConnectExtensions.Tests.Wpf.StandIn("PresentationCore:System.Windows.Input.RoutedCommand",
            "PresentationCore:System.Windows.Input.CommandBindingCollection", "PresentationCore:System.Windows.Media.ImageSource",
            "PresentationCore:System.Windows.UIElement", "PresentationFramework:System.Windows.Controls.UIElementCollection");
    }

    [ExportDashboardDeviceView("Project", DeviceType.Option), SupportedDevice(Products.SafetyFamily)]
    [System.ComponentModel.Composition.PartCreationPolicy(CreationPolicy.NonShared)]
    public class OptionHomepage : TestView { }

    public class DashboardJobTests
    {
        // A shell command as the command manager holds it: found by name, offered for a device when available. Made
        // at run time (object in signatures): a Command type in this assembly would not load before the stand-ins.
        private static object ShellCommand(string name, Type owner, bool available = true)
        {
            var command = new Mock<Command>(name, name, owner);
            command.Protected().Setup<bool>("OnIsAvailable", ItExpr.Is<CommandContext>(c => c.Parameter is IDevice)).Returns(available);
            return command.Object;
        }

        // The shell as the dashboards meet it: MEF with the given parts, the command manager finding commands by
        // name (or by owner type), the project view manager holding the given views.
        private static CompositionContainer Shell(Type[] parts, object[] commands, params IViewInfo[] views)
        {
            var all = new CommandCollection();
            all.AddRange(commands.Cast<Command>());
            var manager = new Mock<ICommandManager>();
            manager.Setup(m => m.GetCommandByName(It.IsAny<string>())).Returns<string>(n => all[n]);
            manager.Setup(m => m.GetAvailableCommands(It.IsAny<Type>())).Returns<Type>(t => all.Where(c => c.OwnerType == t));
            var viewList = new ViewList();
            viewList.Views.AddRange(views);
            var container = new CompositionContainer(new TypeCatalog(parts.Concat(new[] { typeof(DashboardViewFinder).Assembly.GetType("FenveZa.Virgo.Views.Common.SharedDashboard.Tools.ViewCreator") })));
            container.ComposeExportedValue(manager.Object);
            container.ComposeExportedValue<IViewManager>("Virgo.Activity.Project.ViewManager", viewList);
            container.ComposeExportedValue(new Mock<ISelectionManager>().Object);
            container.ComposeExportedValue(new Mock<IDeviceDatabase>().Object);
            SystemInstances.Initialise(container);
            SystemInstances.ServiceLocator = new MEFServiceLocator(container);
            return container;
        }

        // The project dashboard's homepage finder (internal to 093).
        private static IDashboardDeviceViewFinder ProjectDashboardFinder() => (IDashboardDeviceViewFinder)Activator.CreateInstance(
            typeof(ProjectDriveDashboardViewModel).Assembly.GetType("FenveZa.Virgo.Views.Common.ProjectDashboard.Tools.ProjectDashboardViewFinder"), true);

        // The sample SD100 drive as the project makes it, with the SafetyIO module in slot 1.
        private static async Task<IDrive> SampleDrive()
        {
            var provider = await SampleDevices.Catalogue();
            var drive = SampleDevices.ProjectDrive(provider.GetClassifier(5, 1, 0));
            drive.SetOption(1, provider.GetClassifier(Products.SafetyFamily, 502, 0));
            return drive;
        }

        // The project's drive dashboard opens a tab for the drive and one for each slot the project shows, brings
        // the slot the view's arguments recorded to the front with the homepage exported for its module, and a tab
        // asked for comes to the front and is recorded.
        [Fact]
        public async Task DriveDashboard_OpensTabsForDriveAndVisibleSlots_AndSelectsTheRecordedSlot()
        {
            var drive = await SampleDrive();
            var container = Shell(new[] { typeof(ProjectDriveDashboardViewModel), typeof(SlotInspector), typeof(OptionHomepage) }, new object[0]);
            var dashboard = (ProjectDriveDashboardViewModel)container.GetExportedValue<IView>("Virgo.Views.Common.ProjectDriveDashboard");
            dashboard.AssociatedObject = drive;
            dashboard.Arguments = new Dictionary<string, object> { { "SelectedSlot", 1 } };

            dashboard.Initialise();

            var tabs = dashboard.DashboardTabs.ToList();
            Assert.Same(drive, Assert.IsType<DriveTabViewModel>(tabs[0]).Drive);
            Assert.Equal(new SlotInspector().GetVisibleSlots(drive), tabs.Skip(1).Select(t => ((SlotTabViewModel)t).Slot));
            var slotTab = Assert.IsType<SlotTabViewModel>(dashboard.SelectedDashboardTab);
            Assert.Equal(1, slotTab.SlotNumber);
            Assert.Same(drive.Slots.First(s => s.Number == 1).Device, Assert.IsType<OptionHomepage>(slotTab.HomepageViewModel).Device);
            Assert.Contains(drive.DisplayName, dashboard.Title);

            dashboard.SelectDashboardTab(drive);

            Assert.Same(tabs[0], dashboard.SelectedDashboardTab);
            Assert.Equal(0, dashboard.Arguments["SelectedSlot"]);
        }

        // A GT8 drive's project homepage, found by the project dashboard's finder, takes its command finder and view
        // finder by their export names: its drive commands are the shell's commands of the homepage list, in the
        // list's order (names the shell lacks are left out), no file commands, and the drive's views.
        [Fact]
        public void ProjectHomepage_TakesTheShellsHomepageCommandsByName_InListOrder()
        {
            var container = Shell(new[] { typeof(ProjectHomepageViewModel), typeof(ProjectCommandFinder), typeof(ProjectViewInfoFinder) },
                new object[] { ShellCommand("SetClockCommand", typeof(HomepageView)), ShellCommand("DeployUserProgramCommand", typeof(HomepageView)),
                    ShellCommand("ResetDeviceCommand", typeof(DeviceControlCommand)), ShellCommand("Project.ToggleOnlineDriveCommand", typeof(HomepageView)) },
                new HomepageDeviceView("Monitor", "Root.Monitoring", 1));
            var drive = new Mock<IDrive>();
            drive.Setup(d => d.Classifier).Returns(new Classifier(DeviceType.Drive, Products.GT8Family, 5, 1));

            HomepageViewModel homepage = Assert.IsType<ProjectHomepageViewModel>(ProjectDashboardFinder().FindDashboardView(drive.Object));

            Assert.Same(drive.Object, homepage.Device);
            Assert.Equal(new[] { "Project.ToggleOnlineDriveCommand", "ResetDeviceCommand", "SetClockCommand" }, homepage.DriveCommands.Select(c => c.Name));
            Assert.Empty(homepage.FileCommands);
            Assert.Equal("Monitor", Assert.Single(homepage.DriveViews).ViewInfo.ViewId);
        }

        // 095's parts as the program loads them (its views are WPF controls, which Mono cannot load).
        private static Type[] HomepageParts()
        {
            try { return typeof(ProjectHomepageViewModel).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
        }

        // The project dashboard offers each drive of the sample catalogue the homepage 095 exports for its product: the
        // GT8 project homepage for the M700, the quick-setup homepage for the pump drives H300 and F600, the Helium
        // homepage (whose products are product ids, 513 = Products.CommanderS100) for the S100 and none for the SD200.
        [Fact]
        public async Task ProjectDashboard_OffersEachSampleDriveTheHomepageOfItsProduct()
        {
            var provider = await SampleDevices.Catalogue();
            Shell(HomepageParts(), new object[0]);
            object Homepage(int family, int product)
            {
                var drive = SampleDevices.ProjectDrive(provider.GetClassifier(family, product));
                var homepage = (HomepageViewModel)ProjectDashboardFinder().FindDashboardView(drive);
                if (homepage != null) Assert.Same(drive, homepage.Device);
                return homepage;
            }

            Assert.IsType<ProjectHomepageViewModel>(Homepage(Products.GT8Family, Products.UnidriveM700));
            Assert.IsType<QuickSetupHomepageViewModel>(Homepage(Products.GT8Family, Products.AirH300));
            Assert.IsType<QuickSetupHomepageViewModel>(Homepage(Products.GT8Family, Products.PumpDriveF600));
            Assert.Equal("HeliumHomepageViewModel", Homepage(Products.HeliumFamily, Products.GetProduct(Products.CommanderS100)).GetType().Name);
            Assert.Null(Homepage(5, 2));
        }
    }
}
