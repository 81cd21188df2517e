/*
 * Contract for an encoder setup tab: its title, its content and which feedback devices it accepts.
 */
namespace FenveZa.Virgo.UI.Views.GT8.Feedback
{
    using FenveZa.Virgo.UI.Views.GT8.Feedback.FeedbackDevices;

    public interface IEncoderSetupTab
    {
        string TabTitle { get; }

        object Content { get; }

        bool IsAvailable(FeedbackDevice feedbackDevice);
    }
}
