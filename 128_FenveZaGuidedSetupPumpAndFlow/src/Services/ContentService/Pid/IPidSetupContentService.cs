/*
 * Exposes the PID setup page's content as read-only getters. These include a user unit selection
 * model, feedback and setpoint IO content, gain settings and two error response images. Consumers
 * can observe changes through INotifyPropertyChanged.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService.Pid
{
    using FenveZa.GuidedSetup.Shared.Models.Content;
    using FenveZa.GuidedSetup.Shared.Models.Units;
    using FenveZa.GuidedSetup.Shared.Services.ContentService;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

    public interface IPidSetupContentService : IContentService, System.ComponentModel.INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }

        /// <summary>
        /// Typed as the shared unit selection model rather than a plain multiple-choice question
        /// model.
        /// </summary>
        IUserUnitSelectionModel UserUnitQuestion { get; }

        IIoParameterContentModel PidFeedbackAnalogInputIo { get; }

        IParameterContentModel PidFeedbackAnalogInputMode { get; }

        IParameterContentModel PidFeedback { get; }

        IMultipleChoiceQuestionModel SetpointQuestion { get; }

        IParameterContentModel SetpointContent { get; }

        IIoParameterContentModel SetpointIoContent { get; }

        IMultipleChoiceQuestionModel DifferentialGainRequiredQuestion { get; }

        IParameterContentModel PropIntGainContent { get; }

        IParameterContentModel DiffGainContent { get; }

        IMultipleChoiceQuestionModel PidErrorResponseInvertedQuestion { get; }

        /// <summary>
        /// Normal and inverted response images are separate getters, so a view can show both beside
        /// the inversion question.
        /// </summary>
        IImageContentModel ErrorResponseNormalImage { get; }

        IImageContentModel ErrorResponseInvertedImage { get; }

        IParameterContentModel FixedFrequencyOrSpeedContent { get; }

        IParameterContentModel PidDisabledContent { get; }
    }
}
