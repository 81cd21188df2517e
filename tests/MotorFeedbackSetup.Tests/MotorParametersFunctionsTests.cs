/*
 * Checks the elevator conversions between setup values and drive parameters on the drive of
 * classifier (9, 70) from the shared "Drive" fixture. Roping text converts to a number, car speed
 * in m/s to 1000 times its value, and the trip level passes through unchanged. The FromParameter
 * calls read the drive's parameters back into setup values.
 */
using System.Threading.Tasks;
using FenveZa.MotorSetup.MotorParametersModels.Functions;
using Xunit;

namespace MotorFeedbackSetup.Tests
{
    [Collection("Drive")]
    public class MotorParametersFunctionsTests
    {
        [Fact]
        public async Task ElevatorConversions_BetweenSetupValuesAndDriveParameters()
        {
            // The fixture's drive must be ready first. The "Drive" collection keeps the tests that
            // share it from running in parallel.
            await FeedbackSetupTests.Drive();
            var drive = (FenveZa.Parameters.IDeviceParameterAccessor)FenveZa.DeviceSupport.DeviceSupportProvider.DeviceProvider.GetDevice(FenveZa.DeviceSupport.DeviceSupportProvider.DeviceProvider.GetClassifier(9, 70));
            var parameter = drive.Parameter("CarSpeed");

            // Every ToParameter call is given the CarSpeed parameter, yet each returns a value by
            // its own rule: 1:1 gives 1, 2:1 gives 2, and 1.6 m/s gives 1600.
            Assert.Equal(1, MotorParametersFunctions.RopingToParameter("1:1", parameter));
            Assert.Equal(2, MotorParametersFunctions.RopingToParameter("2:1", parameter));
            Assert.Equal(1600m, MotorParametersFunctions.CarSpeedToParameter(1.6m, parameter));
            Assert.Equal(150L, MotorParametersFunctions.OverCurrentTripLevelToParameter(150, parameter));

            Assert.Equal("2:1", MotorParametersFunctions.RopingFromParameter(drive.Parameter("Roping")));
            Assert.Equal(1.6m, (decimal)MotorParametersFunctions.CarSpeedFromParameter(parameter));
            // Both readings come from the same CarSpeed parameter: read as a car speed it gives
            // 1.6, read as a trip level it gives 1600.
            Assert.Equal(1600, MotorParametersFunctions.OverCurrentTripLevelFromParameter(parameter));
        }
    }
}
