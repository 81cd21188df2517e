/*
 * Content service for the H300 PID setup page. It exposes a title, a not-applicable content and
 * PID feedback. A reference question leads to fixed or analog reference content, and an output
 * limiting question has its own content. A differential gain question comes with
 * proportional/integral and differential gain content, and an inverted-error question comes with
 * normal and inverted response images. Change notifications are raised.
 */
using System.ComponentModel;

using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Services.ContentService.Pid.H300
{
    public interface IPidSetupContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }
        /// <summary>
        /// It has no analog feedback IO members, unlike the F600 PID service, and it adds this
        /// content for when PID setup does not apply.
        /// </summary>
        IParameterContentModel SetupNotApplicableContent { get; }
        IParameterContentModel PidFeedback { get; }
        IMultipleChoiceQuestionModel PidReferenceQuestion { get; }
        IParameterContentModel PidReferenceFixedContent { get; }
        IParameterContentModel PidReferenceAnalogContent { get; }
        IMultipleChoiceQuestionModel PidOutputLimitingQuestion { get; }
        IParameterContentModel PidOutputLimitingContent { get; }
        IMultipleChoiceQuestionModel DifferentialGainRequiredQuestion { get; }
        IParameterContentModel PropIntGainContent { get; }
        IParameterContentModel DiffGainContent { get; }
        IMultipleChoiceQuestionModel PidErrorResponseInvertedQuestion { get; }
        IImageContentModel ErrorResponseNormalImage { get; }
        IImageContentModel ErrorResponseInvertedImage { get; }
    }
}
