/*
 * Content service for the F600 PID thresholds page. It exposes high and low threshold content, a
 * high-trip question with its threshold, a question on the low threshold, and content for enabling
 * sleep on high PID feedback. Changes are notified through INotifyPropertyChanged.
 */
using System.ComponentModel;

using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Services.ContentService.F600
{
    public interface IPidThresholdsContentService : IContentService, INotifyPropertyChanged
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
