/*
 * Builds DestinationConflictsViewModel over a mocked drive and checks which parameters it lists,
 * the caption shown for each destination value and which rows conflict. Destination values are
 * menu.parameter numbers held as decimals, so 10.020 points at menu 10 parameter 20, which the
 * model resolves through Parameter(10, 20). After a value changes on the drive, raising
 * DestinationPropertyChanged makes the model rebuild its list.
 */
using System;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Menus;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using FenveZa.Setup.Controls.Devices.DestinationConflicts.Parameters;
using FenveZa.Setup.Controls.Devices.DestinationConflicts.ViewModels;
using Moq;
using Xunit;
using SR = FenveZa.Setup.Controls.Devices.Properties.SR;

namespace SetupControls.Tests
{
    // The destination conflicts view model on a drive: its writable, visible destination parameters of numbered menus
    // (not configurable I/O), each with the caption of the parameter it points at, and those that point at the same one.
    public class DestinationConflictsTests
    {
        /// <summary>
        /// Mock parameter factory: a visible, writable destination in menu 1 under a Core menu,
        /// with the numeric menu.param display format and a default of 0; the flags and menu type
        /// can be changed to make rows that must be left out.
        /// </summary>
        private static Mock<IParameter> Parameter(string name, decimal value, bool destination = true, bool writeable = true,
            MenuSubType menu = MenuSubType.Core)
        {
            var parameter = new Mock<IParameter>();
            parameter.SetupGet(p => p.Name).Returns(name);
            parameter.SetupGet(p => p.Identifier).Returns(name);
            // SetupProperty lets Value be changed later, as the rebuild check does.
            parameter.SetupProperty(p => p.Value, new PValue(value));
            parameter.SetupGet(p => p.Default).Returns(new PValue(0m));
            parameter.SetupGet(p => p.Destination).Returns(destination);
            parameter.SetupGet(p => p.Visible).Returns(true);
            parameter.SetupGet(p => p.Writeable).Returns(writeable);
            parameter.SetupGet(p => p.MenuNumber).Returns(1);
            parameter.SetupGet(p => p.DisplayFormat).Returns((int)ParameterDisplayFormat.MenuParamNumeric);
            parameter.SetupGet(p => p.ParentMenu).Returns(Mock.Of<IMenu>(m => m.Type == menu));
            return parameter;
        }

        [Fact]
        public void DestinationsSharingATarget_AreListedAsConflicts_AndTheListFollowsTheDrive()
        {
            var parameters = new[]
            {
                Parameter("Out1", 10.020m), Parameter("Out2", 10.020m), Parameter("Out3", 0m), Parameter("Out4", 12.099m),
                Parameter("Speed", 10.020m, destination: false), Parameter("ReadOnly", 10.020m, writeable: false),
                Parameter("Io1", 10.020m, menu: MenuSubType.ConfigurableIO),
            };
            var device = new Mock<IDevice>();
            // Parameters enumerates all seven mocks; the model filters them itself.
            device.SetupGet(d => d.Parameters).Returns(parameters.Select(p => p.Object));
            foreach (var p in parameters)
            {
                device.Setup(d => d.Parameter(p.Object.Name)).Returns(p.Object);
            }
            // Only 10.20 resolves, and it supplies the caption shown for the shared target.
            device.Setup(d => d.Parameter(10, 20)).Returns(Mock.Of<IParameter>(p => p.Caption == "Speed reference"));

            var model = new DestinationConflictsViewModel(device.Object);

            var rows = model.ViewParameters.Cast<ViewParameter>().ToList();
            Assert.Equal(new[] { "Out1", "Out2", "Out3", "Out4" }, rows.Select(r => r.Identifier));
            Assert.Equal(new[] { "Speed reference", "Speed reference", SR.NotAssigned, SR.UnknownParameterNumber }, rows.Select(r => r.DestinationCaption));
            // Duplicates lists the other rows with the same target, not the row itself.
            Assert.Equal(new[] { "Out2" }, rows[0].Duplicates);
            Assert.Equal(new[] { true, true, false, false }, rows.Select(r => r.HasDuplicate));
            // NumConflicts counts the rows that have a duplicate, so Out1 and Out2 make 2.
            Assert.Equal(2, model.NumConflicts);
            Assert.Equal("0", rows[0].DefaultAsString);

            // A destination changed on the drive rebuilds the list.
            parameters[1].Object.Value = new PValue(0m);
            device.Raise(d => d.DestinationPropertyChanged += null, EventArgs.Empty);
            Assert.Equal(0, model.NumConflicts);
            Assert.Equal(SR.NoConflictsFound, model.NumConflictsText);
        }
    }
}
