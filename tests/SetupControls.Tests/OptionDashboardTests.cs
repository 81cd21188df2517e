using System;
using System.Linq;
using System.Threading.Tasks;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Setup;
using FenveZa.Setup.Commands;
using FenveZa.Setup.Services.Instances;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Options;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT;
using FenveZa.Slots;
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
        private readonly Mock<IToolCommandProvider> _commands = new Mock<IToolCommandProvider>();

        public OptionDashboardTests()
        {
            var instances = new InstanceManager();
            Core.Initialise(instances, "Setup", "inst", "data", "devicedata", "progdata", "user", new System.Version(1, 0));
            instances.RegisterInstance(_commands.Object);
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

        // A shell command as the setup core's command provider hands it on, available for the parameters given.
        private IToolCommand Command(string id, Func<object, bool> available)
        {
            var command = Mock.Of<IToolCommand>(c => c.InternalName == id);
            Mock.Get(command).Setup(c => c.IsAvailable(It.IsAny<object>())).Returns(available);
            _commands.Setup(p => p.GetCommand(id)).Returns(command);
            return command;
        }

        // The sample SD200 as the project makes it, with the SafetyIO module in slot 1: the slot's dashboard is for the
        // module and lists, in its order, the commands available for the module.
        [Fact]
        public async Task OptionModule_OpensADashboard_ListingTheCommandsAvailableForIt()
        {
            var provider = await SampleDevices.Catalogue();
            var device = SampleDevices.ProjectDrive(provider.GetClassifier(5, 2, 0));
            var module = device.SetOption(1, provider.GetClassifier(Products.SafetyFamily, 502, 0));
            var reset = Command("ResetDeviceCommand", p => p == module);
            Command("DeployWebpagesCommand", p => p is IDrive);
            var program = Command("DeployUserProgramCommand", p => p == module);
            var tools = Tools(device);

            var info = tools.FindTool(Dashboard, module);

            Assert.Same(tools.FindTool(OptionsToolFactory.OptionsToolGuid).Children.Single().Children.Single(), info);
            var dashboard = Assert.IsType<DefaultOptionDashboard>(info.Content);
            Assert.Same(module, dashboard.Device);
            Assert.Equal(new[] { reset, program }, dashboard.Commands);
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
