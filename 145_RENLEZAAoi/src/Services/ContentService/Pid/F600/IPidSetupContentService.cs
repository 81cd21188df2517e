/*
 * Content service for the F600 PID setup page. It exposes a user unit selection and PID feedback,
 * backed by analog input IO and mode content. A setpoint question has its own content and IO
 * content, and a differential gain question comes with proportional/integral and differential gain
 * content. An inverted-error question is shown with normal and inverted response images. Fixed
 * frequency or speed content and PID-disabled content are also exposed, with change notifications.
 */
using System.ComponentModel;

using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Services.ContentService.Pid.F600
{
    public interface IPidSetupContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }
        /// <summary>
        /// This is typed as a unit selection model rather than a multiple-choice question, and it
        /// is qualified with Models.Units because that namespace is not imported.
        /// </summary>
        Models.Units.IUserUnitSelectionModel UserUnitQuestion { get; }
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
        IImageContentModel ErrorResponseNormalImage { get; }
        IImageContentModel ErrorResponseInvertedImage { get; }
        IParameterContentModel FixedFrequencyOrSpeedContent { get; }
        IParameterContentModel PidDisabledContent { get; }
    }
}
