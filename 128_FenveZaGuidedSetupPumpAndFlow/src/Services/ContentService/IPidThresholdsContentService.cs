/*
 * Collects the content for the PID thresholds page behind one read-only contract, pairing
 * multiple-choice questions with parameter content models. Because it extends
 * INotifyPropertyChanged, consumers can subscribe to PropertyChanged instead of re-reading these
 * getters.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService
{
    using FenveZa.GuidedSetup.Shared.Models.Content;
    using FenveZa.GuidedSetup.Shared.Services.ContentService;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

    public interface IPidThresholdsContentService : IContentService, System.ComponentModel.INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }

        IParameterContentModel HighThresholdContent { get; }

        IMultipleChoiceQuestionModel HighTripQuestion { get; }

        IParameterContentModel PIDFeedbackHighSleepEnableContent { get; }

        IMultipleChoiceQuestionModel LowThresholdQuestion { get; }

        IParameterContentModel HighTripThresholdContent { get; }

        IParameterContentModel LowThresholdContent { get; }
    }
}
