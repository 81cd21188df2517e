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

        // With motor 2 selected and neither bipolar nor negative clamp on, the user references start at motor 2's minimum clamp.
        [Fact]
        public void UserReferenceMinimumIsMotor2MinimumClamp()
        {
            var device = OpenDevice(2, "x", "", "1:" + Parameter(1, 7, "MinReferenceClamp") + Parameter(1, 8, "NegReferenceClampEnable") + Parameter(1, 10, "BipolarReferenceEnable"),
                "11:" + Parameter(11, 45, "SelectMotor2Parameters"), "21:" + Parameter(21, 2, "M2MinReferenceClamp"));
            device.OpenValueProvider(Drive<IValueProvider>(new Dictionary<int, decimal> { [107] = 10, [108] = 0, [110] = 0, [1145] = 1, [2102] = 20 }).Object);

            Assert.Equal(20m, Variable("HsOlympian", "VM_SPEED_FREQ_USER_REFS").Minimum(device));
        }
    }
}
