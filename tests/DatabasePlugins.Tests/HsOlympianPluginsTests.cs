using System.Collections.Generic;
using FenveZa.Parameters.Values;
using Xunit;

namespace DatabasePlugins.Tests
{
    public class HsOlympianPluginsTests : DeviceTests
    {
        // In open loop with ramp rate units set, motor 1's ramp ceiling is 3200 x maximum reference clamp / 100.
        [Fact]
        public void AccelerationRateMaximumFollowsTheReferenceClamp()
        {
            var device = OpenDevice(1, "x", "", "1:" + Parameter(1, 6, "MaxReferenceClamp"), "2:" + Parameter(2, 39, "RampRateUnits"),
                "11:" + Parameter(11, 45, "SelectMotor2Parameters"));
            device.OpenValueProvider(Drive<IValueProvider>(new Dictionary<int, decimal> { [106] = 50, [239] = 1, [1145] = 0 }).Object);

            Assert.Equal(1600m, Variable("HsOlympian", "VM_ACCEL_RATE").Maximum(device));
        }
    }
}
