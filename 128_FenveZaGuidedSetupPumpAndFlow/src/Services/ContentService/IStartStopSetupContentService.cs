/*
 * Exposes the start and stop page's content as getters only, so the service and not its callers
 * decides what each entry holds. Question models sit beside the parameter or IO content they
 * relate to.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService
{
    using FenveZa.GuidedSetup.Shared.Models.Content;
    using FenveZa.GuidedSetup.Shared.Services.ContentService;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

    public interface IStartStopSetupContentService : IContentService, System.ComponentModel.INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }

        IParameterContentModel WakeAndSleepContent { get; }

        IMultipleChoiceQuestionModel AssistSleepThresholdQuestion { get; }

        IParameterContentModel AssistSleepThresholdContent { get; }

        IParameterContentModel PipeFillingContent { get; }

        IIoParameterContentModel PipeFillingIoContent { get; }

        /// <summary>
        /// Level switches have three entries: this question, parameter content and IO content, each
        /// with its own getter.
        /// </summary>
        IMultipleChoiceQuestionModel LevelSwitchesQuestion { get; }

        IParameterContentModel LevelSwitchesContent { get; }

        IIoParameterContentModel LevelSwitchesIoContent { get; }

        IParameterContentModel OverCycleContent { get; }
    }
}
