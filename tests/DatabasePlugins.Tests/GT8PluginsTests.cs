using System.Collections.Generic;
using FenveZa.Parameters.Values;
using Xunit;

namespace DatabasePlugins.Tests
{
    public class GT8PluginsTests : DeviceTests
    {
        [Fact]
        public void GeneralSpeedUnitShowsHertzInOpenLoopAndTheMaximumComesFromTheVariablePlugin()
        {
            // An open-loop GT8 drive: parameter 1.07 is in the general speed unit (15) and its maximum is the
            // VM_SWITCHING_FREQUENCY variable; unit 12 is Hz.
            var parameter = OpenDevice(1, "speed unit,Hz", Unit(15, 1) + Unit(12, 2), "1:" + Parameter(1, 7, "SpeedLimit",
                "<Property Name='Unit' Value='15' Type='2' Ovrd='False'/><Property Name='Maximum' Value='0' Type='2' Ovrd='False'>" +
                "<Reference Type='Variable' Name='VM_SWITCHING_FREQUENCY' Minimum='0' Maximum='0'/></Property>")).Parameter(1, 7);

            // UnitConversion (GT8 plug-in) copies unit 12's texts into the general speed unit.
            Assert.Equal("Hz", parameter.UnitSymbol);
            // VM_SWITCHING_FREQUENCY (GT8 plug-in) gives 0..6.
            Assert.Equal(6m, parameter.Maximum.AsDecimal);
        }

        // In RFC-A with motor 2 selected and neither bipolar nor negative clamp on, a parameter whose minimum is the
        // VM_SPEED_FREQ_USER_REFS variable starts at motor 2's minimum clamp (21.02).
        [Fact]
        public void UserReferenceMinimumIsMotor2MinimumClamp()
        {
            var device = OpenDevice(2, "x", "", "1:" + Parameter(1, 7, "MinReferenceClamp") + Parameter(1, 8, "NegReferenceClampEnable") +
                Parameter(1, 10, "BipolarReferenceEnable") + Parameter(1, 21, "Preset1", "<Property Name='Minimum' Value='0' Type='2' Ovrd='False'>" +
                "<Reference Type='Variable' Name='VM_SPEED_FREQ_USER_REFS' Minimum='0' Maximum='0'/></Property>"),
                "11:" + Parameter(11, 45, "SelectMotor2Parameters"), "21:" + Parameter(21, 2, "M2MinReferenceClamp"));
            device.OpenValueProvider(Drive<IValueProvider>(new Dictionary<int, decimal> { [107] = -10, [108] = 0, [110] = 0, [1145] = 1, [2102] = -20 }).Object);

            Assert.Equal(-20m, device.Parameter(1, 21).Minimum.AsDecimal);
        }
    }
}
