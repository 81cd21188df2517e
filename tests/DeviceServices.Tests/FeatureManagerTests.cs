using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Runtime.CompilerServices;
using FenveZa.ActivityShell.Commands;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.DeviceManager;
using Moq;
using Xunit;

namespace DeviceServices.Tests
{
    internal static class WpfStandIn
    {
        // Mono has no WPF: the device database's image members name ImageSource, the shell's commands and command
        // manager name WPF's RoutedCommand and command bindings. (Test types do not name those, as the test host
        // loads them before any stand-in is in place.)
        [ModuleInitializer]
        internal static void Register() => ConnectExtensions.Tests.Wpf.StandIn("PresentationCore:System.Windows.Media.ImageSource",
            "PresentationCore:System.Windows.Input.RoutedCommand", "PresentationCore:System.Windows.Input.CommandBindingCollection");
    }

    public class FeatureManagerTests
    {
        static FeatureManagerTests() => WpfStandIn.Register();

        // Composed, the feature manager initialises every device feature (one without Initialise too) and hands
        // their commands to the shell's command manager; device creation and loading reach every feature.
        [Fact]
        public void Features_InitialisedWithTheirCommands_AndToldOfDevices()
        {
            var commands = new CommandCollection();
            var withCommands = new Mock<IDeviceFeature>();
            withCommands.Setup(f => f.Initialise()).Throws<NotImplementedException>();
            withCommands.Setup(f => f.FeatureCommands).Returns(commands);
            var plain = new Mock<IDeviceFeature>();
            var commandManager = new Mock<ICommandManager>();
            var container = new CompositionContainer(new TypeCatalog(typeof(DeviceFeatureManager)));
            container.ComposeExportedValue(withCommands.Object);
            container.ComposeExportedValue(plain.Object);
            container.ComposeExportedValue(commandManager.Object);
            var manager = container.GetExportedValue<IDeviceFeatureManager>();
            var device = Mock.Of<IDevice>();

            manager.OnDeviceCreation(device);
            manager.OnDeviceLoading(device);

            Assert.Same(commands, commandManager.Invocations.Single().Arguments[0]);
            plain.Verify(f => f.Initialise());
            plain.Verify(f => f.OnDeviceCreation(device));
            withCommands.Verify(f => f.OnDeviceLoading(device));
        }
    }
}
