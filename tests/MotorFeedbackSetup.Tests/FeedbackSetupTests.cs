/*
 * Builds the static device support once per call from copies of the sample, Helium and GT8
 * plug-ins plus the TestData folder, then returns the S100's parameter accessor; the other classes
 * in the "Drive" collection await Drive() first for that state. The test then checks the encoder
 * basic configuration model against P1's parameters.
 */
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
    // The sample Helium S100 (family 2, product 1) of the program's sample device data, with the Helium and GT8
    // device-support plug-ins: its position interface P1. TestData/feedbackdrive.xdb (family 9, product 70) holds the elevator parameters
    // no sample drive has. DeviceSupportProvider is static, so the classes using it share one collection.
    [Collection("Drive")]
    public class FeedbackSetupTests
    {
        internal static async Task<IDeviceParameterAccessor> Drive()
        {
            // Custom motors and encoders are saved under SavePath: a fresh folder each time.
            var options = BuildOptions.DefaultSecurity;
            // Directory.CreateDirectory returns the created folder, so its full path becomes
            // SavePath in one step.
            options.SavePath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "MotorFeedbackSetup.Tests", System.Guid.NewGuid().ToString())).FullName;
            string plugins = Directory.CreateDirectory(Path.Combine(options.SavePath, "DeviceSupport")).FullName;
            foreach (var dll in new[] { "FenveZa.DeviceSupport.SampleDevices.dll", "FenveZa.DeviceSupport.HeliumPlugins.dll", "FenveZa.DeviceSupport.GT8Plugins.dll" })
            {
                // Copies without overwrite, which succeeds only because the folder is new; the
                // source folder is the test assembly's own, from its CodeBase URI.
                File.Copy(Path.Combine(Path.GetDirectoryName(new System.Uri(typeof(FeedbackSetupTests).Assembly.CodeBase).LocalPath), dll), Path.Combine(plugins, dll));
            }

            options.ScanPaths.Add(plugins);
            // Without this the build would not pick up TestData's .xdb file.
            options.AllowScanningForXdbs = true;
            options.ScanPaths.Add(Path.Combine(Path.GetDirectoryName(new System.Uri(typeof(FeedbackSetupTests).Assembly.CodeBase).LocalPath), "TestData"));
            // BuildAsync reporting false fails the test here rather than in a later lookup.
            Assert.True(await DeviceSupportProvider.BuildAsync(options));
            var provider = DeviceSupportProvider.DeviceProvider;
            return provider.GetDevice(provider.GetClassifier(2, 1));
        }

        [Fact]
        public async Task BasicConfiguration_TakesVisibleInterfaceParameters_AndChecksThemAgainstEncoderAndAxis()
        {
            var model = new EncoderBasicConfigurationModel(0, 1, false) { ParameterSource = await Drive() };

            // The model lists the interface's parameters in this order; the S100's P1 has no
            // supply-voltage parameter, hence null.
            Assert.Equal(new[] { "P1RotaryLinesPerRev", "P1LinearLinePitch", "P1CommsBits", "P1TerminationSelect" }, model.Parameters.Select(p => p.Name));
            Assert.Null(model.SupplyVoltageParameter);

            // An SSI encoder accepts the comms-bits value but rejects the current termination
            // select.
            model.EncoderType = EncoderType.Ssi;
            Assert.Equal(UiValidStatus.Valid, ((SimpleFeedbackParameter)model.CommsBitsParameter).ParameterValidState);
            Assert.Equal(UiValidStatus.MinValueTooHigh, ((SimpleFeedbackParameter)model.TerminationSelectParameter).ParameterValidState);

            model.EncoderType = EncoderType.Ab;
            // With a linear AB encoder, the rotary lines-per-rev value is rejected with its logic
            // text while the linear pitch passes.
            model.IsLinear = true;
            var rotary = (SimpleFeedbackParameter)model.RotaryLinesPerRevParameter;
            Assert.Equal(UiValidStatus.MinValueTooHigh, rotary.ParameterValidState);
            Assert.Equal("Invalid as rotary feedback selected", rotary.LogicErrorText);
            Assert.Equal(UiValidStatus.Valid, ((SimpleFeedbackParameter)model.LinearLinePitchParameter).ParameterValidState);
        }
    }
}
