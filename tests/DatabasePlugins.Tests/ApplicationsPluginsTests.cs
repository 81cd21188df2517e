/*
 * Checks the Applications plug-in's FirmwareVersion property and its Save and Reset methods on
 * option modules built by the DeviceTests helpers. The modules sit over mocked drives whose values
 * are kept in a dictionary keyed menu * 100 + parameter. Each test builds the option with
 * PlugOption, looks the member up by plug-in and name, calls it and reads the dictionary back.
 */
using System.Collections.Generic;
using FenveZa.Connection;
using FenveZa.Menus;
using FenveZa.Parameters.Values;
using Moq;
using Xunit;

namespace DatabasePlugins.Tests
{
    public class ApplicationsPluginsTests : DeviceTests
    {
        /// <summary>
        /// Menu prefix for the module's Op menu: menu 16 with the Op sub-type. Each test follows it
        /// with its parameter definitions.
        /// </summary>
        private static readonly string Op = "16/" + (int)MenuSubType.Op + "/1:";

        // The module's version from its Op menu on the drive: major * 10000 + minor * 100.
        [Fact]
        public void FirmwareVersionWeighsMajorAndMinor()
        {
            // Keys 1601 and 1602 are parameters 16.1 and 16.2, so 2 * 10000 + 3 * 100 gives 20300.
            var values = new Dictionary<int, decimal> { [1601] = 2, [1602] = 3 };
            var option = PlugOption(Drive<ICommsValueProvider>(values), Drive<ICommsValueProvider>(values),
                Op + Parameter(16, 1, "OpSoftwareVersion") + Parameter(16, 2, "OpSoftwareVersionMinor"));

            Assert.Equal(20300, Property("Applications", "FirmwareVersion").GetProperty(option));
        }

        // Saving writes 1 to OpAppSaveRequest in the module's Op menu.
        [Fact]
        public void SaveRequestsTheModuleSave()
        {
            var values = new Dictionary<int, decimal>();
            var option = PlugOption(Drive<ICommsValueProvider>(values), Drive<ICommsValueProvider>(values), Op + Parameter(16, 3, "OpAppSaveRequest"));

            // The dictionary starts empty, so the 1 at key 1603 can only have come from the save.
            Assert.Equal(true, Method("Applications", "Save").Method(option, true, null));
            Assert.Equal(1m, values[1603]);
        }

        // Reset writes 1070 to the drive's Mm00, then resets the drive's hardware over comms.
        [Fact]
        public void ResetWrites1070ThenResetsTheDriveHardware()
        {
            var values = new Dictionary<int, decimal>();
            var drive = Drive<ICommsValueProvider>(values);
            var operations = new Mock<ICommsOperations>();
            // The mocked comms operations report the hardware reset as done.
            operations.Setup(o => o.Reset(ResetType.Hardware)).Returns(true);
            drive.Setup(d => d.Operations).Returns(operations.Object);
            var option = PlugOption(drive, Drive<ICommsValueProvider>(values), "1:" + Parameter(1, 0, "ParameterMm00"));

            Assert.Equal(true, Method("Applications", "Reset").Method(option, null, null));
            // Key 100 is parameter 1.00, the Mm00 declared in menu 1.
            Assert.Equal(1070m, values[100]);
        }
    }
}
