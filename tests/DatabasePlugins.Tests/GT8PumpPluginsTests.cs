/*
 * Tests GT8Pump plug-in members, reached by name through the DeviceTests helpers. Each test opens
 * a device whose menus hold the named parameters and attaches a value provider over a dictionary
 * keyed by menu × 100 + parameter (3.3 is key 303). It then calls the plug-in and checks the
 * result or the values written back.
 */
using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using Xunit;

namespace DatabasePlugins.Tests
{
    public class GT8PumpPluginsTests : DeviceTests
    {
        // RFC-A with linear P1 feedback selected for speed control: the general speed unit is mm/s (9).
        [Fact]
        public void GeneralSpeedUnitBecomesMillimetresPerSecondWithLinearFeedback()
        {
            // Each menu string is "menu:" followed by its parameters; these are the parameters the
            // unit conversion reads.
            var device = OpenDevice(2, "speed unit,mm/s", Unit(15, 1) + Unit(9, 2), "1:" + Parameter(1, 1, "LinearSpeedSelect"),
                "3:" + Parameter(3, 1, "SensorlessModeActive") + Parameter(3, 2, "MotorControlFbck") + Parameter(3, 3, "P1LinearFeedback"));
            // 1.1 and 3.3 are on, while 3.1 and 3.2 are off, so the linear P1 feedback case is
            // taken.
            device.OpenValueProvider(Drive<IValueProvider>(new Dictionary<int, decimal> { [101] = 1, [301] = 0, [302] = 0, [303] = 1 }).Object);

            // The boxed result is compared with a long, so the plug-in must return a long, not an
            // int.
            Assert.Equal(9L, Method("GT8Pump", "UnitConversion").Method(device, 15L, null));
            // The device's unit table entry 15 is changed as well, not only the returned code.
            Assert.Equal("mm/s", device.UnitsDictionary[15].Property("UnitSymbol").ToString());
        }

        // Over comms, defaults (1233) and a mode change (1253) load with the options unless the scope leaves them out (1234, 1255).
        [Theory]
        [InlineData(DefaultScope.All, 1233, 1253)]
        [InlineData(DefaultScope.ExceptOptions, 1234, 1255)]
        public void DefaultsAndModeChangeLoadTheOptionsUnlessTheScopeLeavesThemOut(DefaultScope scope, int defaults, int modeChange)
        {
            // The plug-in writes into this dictionary, so each assert reads what was last written
            // under a key.
            var values = new Dictionary<int, decimal>();
            var device = OpenDevice(2, "x", "", "10:" + Parameter(10, 38, "UserTrip"), "11:" + Parameter(11, 0, "ParameterMm00") + Parameter(11, 31, "UserDriveMode"));
            device.OpenValueProvider(Drive<ICommsValueProvider>(values).Object);

            Method("GT8Pump", "Default").Method(device, new Enum(1233), scope);
            // Key 1100 is ParameterMm00 (11.00), where the code is written.
            Assert.Equal(defaults, values[1100]);
            Property("GT8Pump", "Mode").SetProperty(device, new Enum(1), new Enum(1233), scope);
            Assert.Equal(1, values[1131]);
            // 11.00 is written again by the mode change, so only the later code is seen.
            Assert.Equal(modeChange, values[1100]);
        }

        // Digital output 8.21 is no destination while its mode select 8.31 is set.
        [Fact]
        public void OutputWithModeSelectedIsNoDestination()
        {
            var values = new Dictionary<int, decimal> { [831] = 2 };
            var device = OpenDevice(2, "x", "", "8:" + Parameter(8, 21, "DiOutput") + Parameter(8, 31, "DiOutputModeSelect"));
            device.OpenValueProvider(Drive<IValueProvider>(values).Object);
            var destination = Method("GT8Pump", "Destination");

            Assert.Equal(false, destination.Method(device, device.Parameter(8, 21), null));
            // The same device gives the other answer once 8.31 is cleared, so 8.31 is read on each
            // call.
            values[831] = 0;
            Assert.Equal(true, destination.Method(device, device.Parameter(8, 21), null));
        }
    }
}
