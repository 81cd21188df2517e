/*
 * Adds no members of its own: it passes the builder to EncoderMotorFeedback and also declares
 * IEncoderCustomMotorFeedback.
 */
using FenveZa.Mechanical;
using FenveZa.Mechanical.Feedback.Custom;

namespace FenveZa.DeviceSupport.Mechanical.Feedback.Custom
{
    public class CustomEncoderMotorFeedback : EncoderMotorFeedback, IEncoderCustomMotorFeedback
    {
        internal CustomEncoderMotorFeedback(MechanicalDeviceBuilder builder)
            : base(builder)
        {
        }
    }
}
