/*
 * Checks that the LANTERIX plug-in converts general speed unit 15 to rpm (11) for a device whose
 * linear speed select 1.01 is off, and that unit 15 then takes the rpm symbol.
 */
using System.Collections.Generic;
using FenveZa.Parameters.Values;
using Xunit;

namespace DatabasePlugins.Tests
{
    public class LANTERIXPluginsTests : DeviceTests
    {
        // RFC-S with rotary feedback: the general speed unit is rpm (11).
        [Fact]
        public void GeneralSpeedUnitBecomesRpmInRfcS()
        {
            var device = OpenDevice(3, "speed unit,rpm", Unit(15, 1) + Unit(11, 2), "1:" + Parameter(1, 1, "LinearSpeedSelect"));
            // Key 101 is 1.01, set to 0, so rotary rather than linear feedback applies.
            device.OpenValueProvider(Drive<IValueProvider>(new Dictionary<int, decimal> { [101] = 0 }).Object);

            Assert.Equal(11L, Method("LANTERIX", "UnitConversion").Method(device, 15L, null));
            Assert.Equal("rpm", device.UnitsDictionary[15].Property("UnitSymbol").ToString());
        }
    }
}
