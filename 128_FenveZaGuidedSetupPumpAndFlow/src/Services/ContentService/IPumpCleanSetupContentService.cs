/*
 * Supplies the pump cleaning page's content as read-only getters. These are two multiple-choice
 * questions, one IO parameter model, one image model, and parameter content for cleaning mode,
 * configuration, three cleaning phases and monitoring. Implementers also expose PropertyChanged
 * through INotifyPropertyChanged.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService
{
    using FenveZa.GuidedSetup.Shared.Models.Content;
    using FenveZa.GuidedSetup.Shared.Services.ContentService;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

    public interface IPumpCleanSetupContentService : IContentService, System.ComponentModel.INotifyPropertyChanged
    {
        IMultipleChoiceQuestionModel PumpCleaningRequiredQuestion { get; }

        IMultipleChoiceQuestionModel CanThePumpRunBackwardsQuestion { get; }

        IIoParameterContentModel ManualCleanIoContent { get; }

        IParameterContentModel AutoCleaningModeContent { get; }

        IParameterContentModel PumpCleaningConfigurationContent { get; }

        IImageContentModel CleaningProfileImageContent { get; }

        /// <summary>
        /// Each cleaning phase is a separate property, so adding a phase changes this contract and
        /// every implementation of it.
        /// </summary>
        IParameterContentModel CleaningPhaseOneContent { get; }

        IParameterContentModel CleaningPhaseTwoContent { get; }

        IParameterContentModel CleaningPhaseThreeContent { get; }

        IParameterContentModel MonitoringContent { get; }
    }
}
