/*
 * Tests the device commands by composing each command into a container with the Shell helpers,
 * checking whether it is offered (Available) and enabled (CanExecute) for mocked drives and
 * options, then running it. OptionOnDrive builds an option in slot 1 whose parent drive has one
 * menu of a chosen type, and that menu's parameter decides which option commands apply. The Reset
 * and NvSave executors are built and run by reflection with a mocked connected drive finder, and
 * the mocked finder maps the offline device to a connected one. The last tests export handler
 * classes through ExportDeviceCommandHandler and check which handler the service finds for a
 * device and a command name.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Reflection;
using System.Windows;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Devices;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Services.Devices;
using FenveZa.Services.Devices.Commands;
using FenveZa.Services.UI.Workspace;
using FenveZa.Slots;
using Moq;
using Xunit;

namespace Commands.Tests
{
    public class DeviceCommandsTests
    {
        /// <summary>
        /// An option product number: Reset is offered on an option of this product, but NvSave is
        /// not.
        /// </summary>
        private const int SiApps = 65840;

        // An option in slot 1 of a drive whose slot-1 menu of the given type holds the given parameter, visible.
        private static Mock<IOption> OptionOnDrive(MenuSubType menuType, string parameter, OnlineState driveState = OnlineState.Online)
        {
            // Only the one named parameter is set up, so the command sees that parameter as
            // visible; the mock gives Moq's default for any other name.
            var visible = new Mock<IParameter>();
            visible.Setup(p => p.Visible).Returns(true);
            var menu = new Mock<IMenu>();
            menu.Setup(m => m.Type).Returns(menuType);
            // Slot 1 matches the slot the option is placed in below, which ties the menu to the
            // option.
            menu.Setup(m => m.SlotNumber).Returns(1);
            menu.Setup(m => m.Parameter(parameter)).Returns(visible.Object);
            // The state defaults to Online; DefaultOption_AskedFirst passes Offline to get a
            // parent drive that the command refuses.
            var drive = Shell.Device<IDrive>(Products.UnidriveM200, driveState);
            drive.Setup(d => d.Menus).Returns(new[] { menu.Object });
            var option = Shell.Device<IOption>(Products.Safety, slot: 1);
            option.Setup(o => o.ParentDrive).Returns(drive.Object);
            return option;
        }

        // The device work a command hands to its progress dialog (the dialog itself is WPF): true when it reported a failure.
        private static bool RunExecutor(string name, object parameter, IConnectedDriveFinder finder)
        {
            // Executor types are found by name in the commands' own assembly, so the name passed
            // in must be the class name alone.
            var type = typeof(ResetDeviceCommand).Assembly.GetType("FenveZa.Services.Devices.Commands." + name);
            // NonPublic is in the binding flags so that non-public constructors are found too; the
            // arguments are the text, a context carrying the device as its parameter, and the
            // finder wrapped in a Lazy.
            var executor = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { "text", new CommandContext(null, parameter), new Lazy<IConnectedDriveFinder>(() => finder) }, null);
            // Execute runs synchronously here, so HasExecutionFailed holds its final value when it
            // is read on the next line.
            type.GetMethod("Execute", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(executor, null);
            return (bool)type.GetProperty("HasExecutionFailed").GetValue(executor);
        }

        private static Mock<IConnectedDriveFinder> Finder(IDevice offline, IDevice connected)
        {
            var finder = new Mock<IConnectedDriveFinder>();
            // Only the exact offline device is mapped; any other device gets Moq's default, null.
            finder.Setup(f => f.FindConnectedDrive(offline)).Returns(connected);
            return finder;
        }

        [Fact]
        public void Reset_OfferedForDrivesAndResettableOptions_ResetsOfflineOptionThroughConnectedDrive()
        {
            var container = Shell.Compose(typeof(ResetDeviceCommand));
            container.ComposeExportedValue(new Mock<IDeviceManager>().Object);
            var reset = Shell.Command<ResetDeviceCommand>(container);
            var onlineDrive = Shell.Device<IDrive>(Products.UnidriveM200, OnlineState.Online);
            // The slot-1 menu is of type CommsAndOptions and holds ModuleReset, which makes Reset
            // offered for the option.
            var option = OptionOnDrive(MenuSubType.CommsAndOptions, "ModuleReset");

            Assert.True(Shell.Available(reset, onlineDrive.Object) && Shell.CanExecute(reset, onlineDrive.Object));
            Assert.True(Shell.Available(reset, Shell.Device<IOption>(SiApps).Object));
            Assert.True(Shell.Available(reset, option.Object));
            // Reset is offered for this option but not enabled, because it must go through a
            // connected drive.
            Assert.False(Shell.CanExecute(reset, option.Object));
            // The same parameter in a Module-type menu does not make Reset offered.
            Assert.False(Shell.Available(reset, OptionOnDrive(MenuSubType.Module, "ModuleReset").Object));

            var connectedOption = new Mock<IDevice>();
            var slot = new Mock<ISlot>();
            slot.Setup(s => s.Device).Returns(connectedOption.Object);
            var connected = new Mock<IDevice>();
            connected.Setup(d => d.ConfigurationState).Returns(ConfigurationState.Configured);
            connected.Setup(d => d.Slot(1)).Returns(slot.Object);
            // The executor resets the device in slot 1 of the connected drive, not the offline
            // option itself, and disposes the connected drive afterwards.
            Assert.False(RunExecutor("ResetCommandExecutor", option.Object, Finder(option.Object, connected.Object).Object));
            connectedOption.Verify(d => d.Reset());
            connected.Verify(d => d.Dispose());

            Assert.True(RunExecutor("ResetCommandExecutor", option.Object, Finder(option.Object, new Mock<IDevice>().Object).Object)); // no comms
            // When no connected drive is found, the run reports a failure.
            Assert.True(RunExecutor("ResetCommandExecutor", option.Object, Finder(option.Object, null).Object));
        }

        // With the program's connected drive finder composed, an offline drive can be reset through the drive connected to it.
        [Fact]
        public void Reset_OfflineDriveWithAConnectedDriveFinder_IsEnabled()
        {
            // The real finder is composed here together with the services it imports, in place of
            // the mock used in the other tests.
            var container = Shell.Compose(typeof(ResetDeviceCommand), typeof(FenveZa.Virgo.Project.Drives.Tools.ConnectedDriveFinder),
                typeof(FenveZa.Virgo.Project.Drives.Management.CommsAddressDescriber), typeof(FenveZa.Services.Connections.ConnectionManager.ConnectionManager),
                typeof(FenveZa.Services.Devices.DeviceManager.DeviceManager));

            Assert.True(Shell.CanExecute(Shell.Command<ResetDeviceCommand>(container), Shell.Device<IDrive>(Products.UnidriveM200).Object));
        }

        [Fact]
        public void NvSave_OnlyOnlineDrives_SavesOfflineDriveThroughConnectedDrive()
        {
            var container = Shell.Compose(typeof(NvRamSaveCommand));
            container.ComposeExportedValue(new Mock<IDeviceManager>().Object);
            var save = Shell.Command<NvRamSaveCommand>(container);
            var offline = Shell.Device<IDrive>(Products.UnidriveM200);

            Assert.True(Shell.Available(save, offline.Object));
            // NvSave is offered for an offline drive but not enabled for it.
            Assert.False(Shell.CanExecute(save, offline.Object));
            Assert.False(Shell.Available(save, Shell.Device<IOption>(SiApps).Object));

            var connected = new Mock<IDevice>();
            connected.Setup(d => d.ConfigurationState).Returns(ConfigurationState.Configured);
            Assert.False(RunExecutor("NvSaveExecutor", offline.Object, Finder(offline.Object, connected.Object).Object));
            connected.Verify(d => d.SaveToValueProvider(true));
            connected.Verify(d => d.Dispose());
            offline.Verify(d => d.SaveToValueProvider(It.IsAny<bool>()), Times.Never);
        }

        [Fact]
        public void DefaultOption_AskedFirst_DefaultsOptionAndSavesParentDrive()
        {
            var defaults = Shell.Command<DefaultOptionCommand>(Shell.Compose(typeof(DefaultOptionCommand)));
            var option = OptionOnDrive(MenuSubType.Module, "ModuleDefault");
            // Default returns true only for the Drive scope, which is the scope the command is
            // expected to use.
            option.Setup(o => o.Default(It.IsAny<IEnum>(), DefaultScope.Drive)).Returns(true);

            Assert.True(Shell.Available(defaults, option.Object) && Shell.CanExecute(defaults, option.Object));
            Assert.False(Shell.Available(defaults, OptionOnDrive(MenuSubType.CommsAndOptions, "ModuleDefault").Object));
            // A different option product whose parent drive is offline; the command stays disabled
            // for it.
            var mci = Shell.Device<IOption>(65856);
            mci.Setup(o => o.ParentDrive).Returns(OptionOnDrive(MenuSubType.Module, "ModuleDefault", OnlineState.Offline).Object.ParentDrive);
            Assert.False(Shell.CanExecute(defaults, mci.Object));

            // The command asks a question first, and this mocked answer decides whether the option
            // is defaulted.
            Shell.Messages.Setup(m => m.MessageBox(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>(), It.IsAny<MessageBoxButton>(),
                It.IsAny<MessageBoxImage>(), It.IsAny<MessageBoxResult>(), It.IsAny<MessageBoxFlags>())).Returns((MessageBoxResult)7); // No
            Shell.Execute(defaults, option.Object);
            // When the question is declined, Default is never called.
            option.Verify(o => o.Default(It.IsAny<IEnum>(), It.IsAny<DefaultScope>()), Times.Never);

            // This later setup overrides the earlier one for the same arguments.
            Shell.Messages.Setup(m => m.MessageBox(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>(), It.IsAny<MessageBoxButton>(),
                It.IsAny<MessageBoxImage>(), It.IsAny<MessageBoxResult>(), It.IsAny<MessageBoxFlags>())).Returns((MessageBoxResult)6); // Yes
            Shell.Execute(defaults, option.Object);
            // After a successful default, the parent drive is saved with true.
            Mock.Get(option.Object.ParentDrive).Verify(d => d.SaveToValueProvider(true));
        }

        /// <summary>
        /// The handler always allows and always succeeds, so only the handler's registration
        /// decides the test results.
        /// </summary>
        public class Handler : IDeviceCommandHandler
        {
            public bool CanExecute(IDevice device) => true;

            public bool Execute(IDevice device) => true;
        }

        /// <summary>
        /// This handler is registered for the M200 product only.
        /// </summary>
        [ExportDeviceCommandHandler(new[] { Products.UnidriveM200 }, "ChangeDeviceModeCommand")]
        public class M200ModeHandler : Handler { }

        /// <summary>
        /// A null product list registers this handler for every product, so it is the one found for
        /// the M300.
        /// </summary>
        [ExportDeviceCommandHandler(null, "ChangeDeviceModeCommand")]
        public class AnyModeHandler : Handler { }

        // The mode, default, rename and connection commands hand their work to the handler found for the device and
        // their own name: a mode change is enabled by the mode handlers, a default has none here.
        [Fact]
        public void HandlerService_FirstHandlerForNameAndProductWins()
        {
            var container = Shell.Compose(typeof(CommandHandlerService), typeof(M200ModeHandler), typeof(AnyModeHandler),
                typeof(ChangeModeCommand), typeof(DefaultDriveCommand));
            var service = container.GetExportedValue<IDeviceCommandHandlerService>();
            Assert.True(Shell.CanExecute(Shell.Command<ChangeModeCommand>(container), Shell.Device<IDrive>(Products.UnidriveM200).Object));
            // No handler is exported under the name DefaultDriveCommand, so that command is
            // disabled.
            Assert.False(Shell.CanExecute(Shell.Command<DefaultDriveCommand>(container), Shell.Device<IDrive>(Products.UnidriveM200).Object));

            // For the M200, the product-specific handler is returned ahead of the handler
            // registered for every product.
            Assert.IsType<M200ModeHandler>(service.GetHandler(Shell.Device<IDrive>(Products.UnidriveM200).Object, "ChangeDeviceModeCommand"));
            Assert.IsType<AnyModeHandler>(service.GetHandler(Shell.Device<IDrive>(Products.UnidriveM300).Object, "ChangeDeviceModeCommand"));
            Assert.Null(service.GetHandler(Shell.Device<IDrive>(Products.UnidriveM200).Object, "DefaultDriveCommand"));
            // A null device gets no handler.
            Assert.Null(service.GetHandler(null, "ChangeDeviceModeCommand"));
        }

        [Fact]
        public void RemoveOption_ClosesItsViewsAndEmptiesItsSlot_NotForInternalOptions()
        {
            var container = Shell.Compose(typeof(RemoveOptionModuleCommand));
            var workspace = new Mock<IWorkspaceManager>();
            // The command imports the workspace under this contract name, so the mock must be
            // exported with it.
            container.ComposeExportedValue("Virgo.Activity.Project.WorkspaceManager", workspace.Object);
            var remove = Shell.Command<RemoveOptionModuleCommand>(container);
            var option = OptionOnDrive(MenuSubType.Module, "ModuleDefault");
            var slot = new Mock<ISlot>();
            Mock.Get(option.Object.ParentDrive).Setup(d => d.Slot(1)).Returns(slot.Object);
            var internalOption = OptionOnDrive(MenuSubType.Module, "ModuleDefault");
            internalOption.Setup(o => o.IsInternal).Returns(true);

            // An option marked internal is not offered for removal.
            Assert.False(Shell.Available(remove, internalOption.Object));
            Assert.True(Shell.Available(remove, option.Object));
            Shell.Execute(remove, option.Object);
            workspace.Verify(w => w.CloseAllViewsForObject(option.Object));
            // Removal both closes every view open on the option and empties the parent drive's
            // slot 1.
            slot.VerifySet(s => s.Device = null);
        }
    }
}
