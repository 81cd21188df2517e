/*
 * Exercises the Elevator plug-in's Default, Destination and UnitConversion methods and its
 * VM_POSITIVE_REF_CLAMP1 variable on devices opened by the DeviceTests helpers. Drive values sit
 * in a dictionary keyed menu * 100 + parameter and are read through a mocked value provider opened
 * on the device. Changing the dictionary between calls therefore changes what the plug-in sees.
 */
using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.Parameters.Values;
using Xunit;

namespace DatabasePlugins.Tests
{
    public class ElevatorPluginsTests : DeviceTests
    {
        // Over comms, defaults load with the options (1233) unless the scope leaves them out (1234).
        [Theory]
        [InlineData(DefaultScope.All, 1233)]
        [InlineData(DefaultScope.Drive, 1233)]
        [InlineData(DefaultScope.ExceptOptions, 1234)]
        public void DefaultsLoadTheOptionsUnlessTheScopeLeavesThemOut(DefaultScope scope, int command)
        {
            var values = new Dictionary<int, decimal>();
            var device = OpenDevice(2, "x", "", "1:" + Parameter(1, 0, "ParameterMm00"), "10:" + Parameter(10, 38, "UserTrip"));
            device.OpenValueProvider(Drive<ICommsValueProvider>(values).Object);

            // The same 1233 is passed in for every scope; the scope alone decides whether 1233 or
            // 1234 lands in parameter 1.00 (key 100).
            Method("Elevator", "Default").Method(device, new Enum(1233), scope);
            Assert.Equal(command, values[100]);
        }

        [Fact]
        public void GeneralSpeedUnitBecomesRpmInRfcA()
        {
            var device = OpenDevice(2, "speed unit,rpm", Unit(15, 1) + Unit(11, 2), "1:" + Parameter(1, 7, "SpeedLimit"));

            // General speed unit 15 converts to 11, and the device's unit 15 then carries the rpm
            // symbol.
            Assert.Equal(11L, Method("Elevator", "UnitConversion").Method(device, 15L, null));
            Assert.Equal("rpm", device.UnitsDictionary[15].Property("UnitSymbol").ToString());
        }

        // Speed 5.18 is no destination while its switch 5.24 is on.
        [Fact]
        public void SwitchedOnSpeedIsNoDestination()
        {
            // Key 524 is the switch 5.24. It starts on, so 5.18 starts as no destination.
            var values = new Dictionary<int, decimal> { [524] = 1 };
            var device = OpenDevice(2, "x", "", "5:" + Parameter(5, 18, "Speed1") + Parameter(5, 24, "Speed1On"));
            device.OpenValueProvider(Drive<IValueProvider>(values).Object);
            var destination = Method("Elevator", "Destination");

            Assert.Equal(false, destination.Method(device, device.Parameter(5, 18), null));
            // Switching it off in the dictionary is enough: the same device and provider answer
            // true at the next call.
            values[524] = 0;
            Assert.Equal(true, destination.Method(device, device.Parameter(5, 18), null));
        }

        // In RFC-A the positive clamp follows the encoder: 30000000 / lines for a quadrature encoder (type 0).
        [Fact]
        public void PositiveClampFollowsTheEncoderLinesInRfcA()
        {
            var device = OpenDevice(2, "x", "", "2:" + Parameter(2, 1, "RfcFbckMode") + Parameter(2, 2, "P1DeviceType") + Parameter(2, 3, "P1RotaryLinesPerRev"));
            device.OpenValueProvider(Drive<IValueProvider>(new Dictionary<int, decimal> { [201] = 0, [202] = 0, [203] = 4096 }).Object);

            // Feedback mode 2.01 and device type 2.02 are both 0, with 4096 lines, so 30000000 /
            // 4096 = 7324.21875.
            Assert.Equal(30000000m / 4096, Variable("Elevator", "VM_POSITIVE_REF_CLAMP1").Maximum(device));
        }
    }
}
