using System.Linq;
using System.Threading.Tasks;
using FenveZa.DeviceSupport;
using FenveZa.DeviceSupport.Mechanical;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Feedback;
using FenveZa.Mechanical.Feedback.Custom;
using FenveZa.Setup.Controls.MotorAndFeedback.ViewModels.Feedback;
using Xunit;

namespace MotorFeedbackSetup.Tests
{
    // 064's feedback search box (the motor and feedback setup control's encoder list): a manufacturer name with a space,
    // typed in quotes as the search syntax asks, finds that manufacturer's encoder.
    [Collection("Drive")]
    public class EncoderSearchTests
    {
        [Fact]
        public async Task QuotedManufacturerWithASpace_FindsItsEncoder()
        {
            await FeedbackSetupTests.Drive();
            var encoder = (IEncoderCustomMotorFeedback)new MechanicalDeviceBuilder(MechanicalDeviceType.PositionFeedback, true) { Manufacturer = "Big Motors", Model = "TA50" }.Build();
            encoder.EncoderType = EncoderType.Ab;
            DeviceSupportProvider.MechanicalDeviceProvider.AddCustomDevices(new IMechanicalDevice[] { encoder });

            var found = new FeedbackSelectionViewModel().DoSearch("\"Big Motors\" TA50", 10, null).Cast<EncoderViewModel>();

            Assert.Contains(found, vm => vm.Encoder == encoder);
        }
    }
}
