using System.Collections.Generic;
using FenveZa.Connection;
using FenveZa.Menus;
using FenveZa.Parameters.Values;
using Moq;
using Xunit;

namespace DatabasePlugins.Tests
{
    public class PowerlinkPluginsTests : DeviceTests
    {
        private static readonly string Slot1 = "16/" + (int)MenuSubType.MenuV2 + "/1:";

        // The module's version is SwVersion of the drive's menu for the module's slot, not another slot's.
        [Fact]
        public void FirmwareVersionIsReadFromTheDrivesMenuForTheModulesSlot()
        {
            var values = new Dictionary<int, decimal> { [1501] = 7, [1601] = 10203 };
            var option = PlugOption(Drive<ICommsValueProvider>(values), Drive<ICommsValueProvider>(values),
                "15/" + (int)MenuSubType.MenuV2 + "/2:" + Parameter(15, 1, "SwVersion"), Slot1 + Parameter(16, 1, "SwVersion"));

            Assert.Equal(10203, Property("Powerlink", "FirmwareVersion").GetProperty(option));
        }

        // Over comms the module is reset by writing 1 to its ModuleReset parameter.
        [Fact]
        public void ResetWritesModuleReset()
        {
            var values = new Dictionary<int, decimal>();
            var option = PlugOption(Drive<ICommsValueProvider>(values), Drive<ICommsValueProvider>(values), Slot1 + Parameter(16, 2, "ModuleReset"));

            Assert.Equal(true, Method("Powerlink", "Reset").Method(option, null, null));
            Assert.Equal(1m, values[1602]);
        }

        // Defaults: 1 is written to ModuleDefault, then the module is reset; the result is the reset's.
        [Fact]
        public void DefaultWritesModuleDefaultThenResetsTheModule()
        {
            var values = new Dictionary<int, decimal>();
            var module = Drive<ICommsValueProvider>(values);
            var operations = new Mock<ICommsOperations>();
            operations.Setup(o => o.Reset(It.IsAny<ResetType>())).Returns(true);
            module.Setup(m => m.Operations).Returns(operations.Object);
            var option = PlugOption(Drive<ICommsValueProvider>(values), module, Slot1 + Parameter(16, 3, "ModuleDefault"));

            Assert.Equal(true, Method("Powerlink", "Default").Method(option, null, null));
            Assert.Equal(1m, values[1603]);
            operations.Verify(o => o.Reset(It.IsAny<ResetType>()));
        }
    }
}
