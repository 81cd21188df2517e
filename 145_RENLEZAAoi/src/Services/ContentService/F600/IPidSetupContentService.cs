/*
 * Content contract for PID setup pages that raises property changes. It provides parameter content
 * for the title, feedback, setpoint, gain, fixed frequency or speed and PID-disabled sections, IO
 * content for setpoint selection, and multiple-choice questions on user units, setpoint count,
 * differential gain and error-response inversion.
 */
using RENLEZA.Aoi.Models.Content;
using System.ComponentModel;

namespace RENLEZA.Aoi.Services.ContentService.F600
{
    public interface IPidSetupContentService : IContentService, INotifyPropertyChanged
    {
        // Title page
        IParameterContentModel TitleContent { get; }

        // User Units
        IMultipleChoiceQuestionModel UserUnitQuestion { get; }

        // Pid feedback
        IParameterContentModel PidFeedback { get; }

        // Prop & Int Gain
        IMultipleChoiceQuestionModel SetpointQuestion { get; }

        IParameterContentModel SetpointContent { get; }

        IIoParameterContentModel SetpointIoContent { get; }

        // Diff Gain
        IMultipleChoiceQuestionModel DifferentialGainRequiredQuestion { get; }

        IParameterContentModel PropIntGainContent { get; }

        IParameterContentModel DiffGainContent { get; }

        // Invert Pid
        IMultipleChoiceQuestionModel PidErrorResponseInvertedQuestion { get; }

        /// <summary>
        /// The normal and inverted error-response images are paired with the inversion question
        /// declared above them.
        /// </summary>
        IImageContentModel ErrorResponseNormalImage { get; }

        IImageContentModel ErrorResponseInvertedImage { get; }

        // Option Module
        IParameterContentModel FixedFrequencyOrSpeedContent { get; }

        IParameterContentModel PidDisabledContent { get; }
    }
}
