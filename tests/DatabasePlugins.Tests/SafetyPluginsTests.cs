using System.Collections.Generic;
using FenveZa.Menus;
using FenveZa.Parameters.Values;
using Xunit;

namespace DatabasePlugins.Tests
{
    public class SafetyPluginsTests : DeviceTests
    {
        // The module's version is SwVersion of the drive's option menu for its slot; the slot's core menu does not count.
        [Fact]
        public void FirmwareVersionIsReadFromTheOptionMenuOfTheModulesSlot()
        {
            var values = new Dictionary<int, decimal> { [1501] = 7, [1601] = 10500 };
            var option = PlugOption(Drive<IValueProvider>(values), Drive<IValueProvider>(values),
                "15/" + (int)MenuSubType.Core + "/1:" + Parameter(15, 1, "SwVersion"), "16/" + (int)MenuSubType.OptionSmart + "/1:" + Parameter(16, 1, "SwVersion"));

            Assert.Equal(10500, Property("Safety", "FirmwareVersion").GetProperty(option));
        }
    }
}
