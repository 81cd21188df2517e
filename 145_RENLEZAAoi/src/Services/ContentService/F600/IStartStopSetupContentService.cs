/*
 * Content service for the F600 start/stop page. It covers wake and sleep, an assist sleep
 * threshold behind a question, pipe filling with IO content, level switches behind a question with
 * their own parameter and IO content, and over-cycle content. Changes are notified.
 */
using System.ComponentModel;

using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Services.ContentService.F600
{
    public interface IStartStopSetupContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }
        IParameterContentModel WakeAndSleepContent { get; }
        IMultipleChoiceQuestionModel AssistSleepThresholdQuestion { get; }
        IParameterContentModel AssistSleepThresholdContent { get; }
        IParameterContentModel PipeFillingContent { get; }
        IIoParameterContentModel PipeFillingIoContent { get; }
        IMultipleChoiceQuestionModel LevelSwitchesQuestion { get; }
        IParameterContentModel LevelSwitchesContent { get; }
        IIoParameterContentModel LevelSwitchesIoContent { get; }
        IParameterContentModel OverCycleContent { get; }
    }
}
