/*
 * Checks SlotViewModel for a user slot on a drive: which option modules it offers and how
 * selecting one replaces the fitted module. The remove step is the tool command registered under
 * RemoveOptionModuleInProjectCommand, resolved through Core, and SetSlotDevice on IDeviceServices
 * fits the new module. Core is static and set up here, so the test joins the Core collection,
 * which keeps it from running alongside the other tests in that collection.
 */
using System.Linq;
using System.Windows.Input;
using FenveZa.Devices;
using FenveZa.Devices.Implementation;
using FenveZa.Setup;
using FenveZa.Setup.Commands;
using FenveZa.Setup.Controls.Devices;
using FenveZa.Setup.Services.Devices;
using FenveZa.Setup.Services.Instances;
using FenveZa.Slots;
using Moq;
using Xunit;

namespace SetupControls.Tests
{
    [Collection("Core")]
    public class DeviceControlsTests
    {
        [Fact]
        public void SlotOption_ReplacingTheFittedModuleRemovesItFirst_AndOffersLatestVersions()
        {
            // Local helper building a family, product and version classifier, with an optional
            // firmware version.
            Classifier Option(int family, int product, int version, int firmware = 0) => new Classifier(family, product, version) { FirmwareVersion = firmware };
            var a1 = Option(1, 10, 1);
            var b2 = Option(1, 11, 2);
            var safety1 = Option(Products.SafetyFamily, 502, 1, 1);
            var safety2 = Option(Products.SafetyFamily, 502, 1, 2);
            var drive = Mock.Of<IDevice>();
            var slot = new Mock<ISlot>();
            slot.Setup(s => s.Number).Returns(1);
            slot.Setup(s => s.SlotType).Returns(SlotType.User);
            // Available holds a1, the newer version 3 of the same product, b2, and two firmware
            // versions of one safety module.
            slot.Setup(s => s.Available).Returns(new[] { a1, b2, Option(1, 10, 3), safety1, safety2 });
            // The fitted module is a1; SetupProperty lets both the remove command and the test
            // change Device.
            slot.SetupProperty(s => s.Device, Mock.Of<IDevice>(d => d.Classifier == a1));
            var remove = new Mock<ICommand>();
            remove.Setup(c => c.CanExecute(slot.Object)).Returns(true);
            // Executing remove clears the slot's Device.
            remove.Setup(c => c.Execute(slot.Object)).Callback(() => slot.Object.Device = null);
            var services = new Mock<IDeviceServices>();
            var instances = new InstanceManager();
            instances.RegisterInstance(services.Object);
            instances.RegisterInstance(Mock.Of<IToolCommandProvider>(p =>
                p.GetCommand("RemoveOptionModuleInProjectCommand") == Mock.Of<IToolCommand>(t => t.Command == remove.Object)));
            Core.Initialise(instances, "Setup", "inst", "data", "devices", "progdata", "user", new System.Version(1, 0));

            var model = new SlotViewModel(drive, slot.Object);

            // One entry per module at its latest version, except the fitted one; safety modules newest firmware first, last.
            Assert.Equal(new[] { a1, b2, safety2, safety1 }, model.AvailableOptions);
            Assert.True(model.CanRemove);

            // Selecting b2 first removes a1 through the command, then fits b2 to slot 1 through
            // SetSlotDevice.
            model.SelectedOption = b2;

            remove.Verify(c => c.Execute(slot.Object));
            services.Verify(s => s.SetSlotDevice(drive, 1, b2));
            Assert.Same(b2, model.SelectedOption);

            // A module that cannot be removed stays, and so does the selection.
            slot.Object.Device = Mock.Of<IDevice>(d => d.Classifier == b2);
            remove.Setup(c => c.CanExecute(slot.Object)).Returns(false);
            model.SelectedOption = a1;
            Assert.Same(b2, model.SelectedOption);
            services.Verify(s => s.SetSlotDevice(drive, 1, a1), Times.Once);
        }
    }
}
