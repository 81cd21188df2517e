using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FenveZa.DeviceSupport;
using FenveZa.FeedbackSetup.Models;
using FenveZa.FeedbackSetup.Parameters;
using FenveZa.Mechanical.Feedback;
using FenveZa.Parameters;
using Xunit;

namespace MotorFeedbackSetup.Tests
{
    // TestData/feedbackdrive.xdb (family 9, product 70): position interface 1 parameters of slot 0. DeviceSupportProvider
    // is static, so the classes using it share one collection.
    [Collection("Drive")]
    public class FeedbackSetupTests
    {
        internal static async Task<IDeviceParameterAccessor> Drive()
        {
            // Custom motors and encoders are saved under SavePath: a fresh folder each time.
            var options = new BuildOptions { AllowScanningForXdbs = true, SavePath = Path.Combine(Path.GetTempPath(), "MotorFeedbackSetup.Tests", System.Guid.NewGuid().ToString()) };
            Directory.CreateDirectory(options.SavePath);
            options.ScanPaths.Add(Path.Combine(Path.GetDirectoryName(new System.Uri(typeof(FeedbackSetupTests).Assembly.CodeBase).LocalPath), "TestData"));
            Assert.True(await DeviceSupportProvider.BuildAsync(options));
            var provider = DeviceSupportProvider.DeviceProvider;
            return (IDeviceParameterAccessor)provider.GetDevice(provider.GetClassifier(9, 70));
        }

        [Fact]
        public async Task BasicConfiguration_TakesVisibleInterfaceParameters_AndChecksThemAgainstEncoderAndAxis()
        {
            var model = new EncoderBasicConfigurationModel(0, 1, false) { ParameterSource = await Drive() };

            Assert.Equal(new[] { "P1RotaryLinesPerRev", "P1LinearLinePitch", "P1CommsBits", "P1TerminationSelect" }, model.Parameters.Select(p => p.Name));
            Assert.Null(model.SupplyVoltageParameter);

            model.EncoderType = EncoderType.Ssi;
            Assert.Equal(UiValidStatus.Valid, ((SimpleFeedbackParameter)model.CommsBitsParameter).ParameterValidState);
            Assert.Equal(UiValidStatus.MinValueTooHigh, ((SimpleFeedbackParameter)model.TerminationSelectParameter).ParameterValidState);

            model.EncoderType = EncoderType.Ab;
            model.IsLinear = true;
            var rotary = (SimpleFeedbackParameter)model.RotaryLinesPerRevParameter;
            Assert.Equal(UiValidStatus.MinValueTooHigh, rotary.ParameterValidState);
            Assert.Equal("Invalid as rotary feedback selected", rotary.LogicErrorText);
            Assert.Equal(UiValidStatus.Valid, ((SimpleFeedbackParameter)model.LinearLinePitchParameter).ParameterValidState);
        }
    }
}
