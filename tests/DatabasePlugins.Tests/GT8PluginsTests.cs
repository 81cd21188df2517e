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
    }
}
