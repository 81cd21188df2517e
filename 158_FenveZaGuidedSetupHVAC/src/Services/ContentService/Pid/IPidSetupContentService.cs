/*
 * Supplies the PID setup step's content: the title, a not-applicable message, feedback, the
 * reference question with fixed and analog content, output limiting, gains, and error-response
 * inversion.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.HVAC.Services.ContentService.Pid
{
  public interface IPidSetupContentService : IContentService
  {
    IParameterContentModel TitleContent { get; }
    IParameterContentModel SetupNotApplicableContent { get; }
    IParameterContentModel PidFeedback { get; }
    /// <summary>
    /// Question for PidReferenceSource; the fixed and analog blocks below match its two
    /// PidReferenceType values.
    /// </summary>
    IMultipleChoiceQuestionModel PidReferenceQuestion { get; }
    IParameterContentModel PidReferenceFixedContent { get; }
    IParameterContentModel PidReferenceAnalogContent { get; }
    IMultipleChoiceQuestionModel PidOutputLimitingQuestion { get; }
    IParameterContentModel PidOutputLimitingContent { get; }
    IMultipleChoiceQuestionModel DifferentialGainRequiredQuestion { get; }
    IParameterContentModel PropIntGainContent { get; }
    IParameterContentModel DiffGainContent { get; }
    IMultipleChoiceQuestionModel PidErrorResponseInvertedQuestion { get; }
    /// <summary>
    /// Two images for the error-response question, one showing the normal response and one the
    /// inverted response.
    /// </summary>
    IImageContentModel ErrorResponseNormalImage { get; }
    IImageContentModel ErrorResponseInvertedImage { get; }
  }
}
