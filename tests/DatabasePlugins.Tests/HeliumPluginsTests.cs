using System.Collections.Generic;
using FenveZa.Parameters.Values;
using Xunit;

namespace DatabasePlugins.Tests
{
    public class HeliumPluginsTests : DeviceTests
    {
        // Over comms the drive is reset by setting bit 13 of its control word, keeping the other bits.
        [Fact]
        public void ResetSetsTheResetBitOfTheControlWord()
        {
            var values = new Dictionary<int, decimal> { [401] = 1 };
            var device = OpenDevice(1, "x", "", "4:" + Parameter(4, 1, "ControlWord"));
            device.OpenValueProvider(Drive<ICommsValueProvider>(values).Object);

            Assert.Equal(true, Method("Helium", "Reset").Method(device, null, null));
            Assert.Equal(0x2001, (int)values[401]);
        }

        // A rated power factor of 0 leaves the motor current range at its largest maximum.
        [Fact]
        public void ZeroPowerFactorKeepsTheLargestMotorCurrent()
        {
            var device = OpenDevice(1, "x", "", "5:" + Parameter(5, 10, "RatedPowerFactor"));
            device.OpenValueProvider(Drive<IValueProvider>(new Dictionary<int, decimal> { [510] = 0 }).Object);

            Assert.Equal(1000m, Variable("Helium", "VM_MOTOR_CURRENT").Maximum(device));
        }
    }
}
