/*
 * Exposes volume and flow setup content as getters. There are questions for whether a flow meter
 * is fitted, for low flow stop and for the two scaling units, plus IO and parameter content for
 * metering and scaling. Property changes are raised through INotifyPropertyChanged.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService
{
    using FenveZa.GuidedSetup.Shared.Models.Content;
    using FenveZa.GuidedSetup.Shared.Services.ContentService;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
    using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

    public interface IVolumeAndFlowSetupContentService : IContentService, System.ComponentModel.INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }

        IMultipleChoiceQuestionModel FlowMeterFittedQuestion { get; }

        IIoParameterContentModel FlowMeterIoContent { get; }

        IParameterContentModel ScalingContent { get; }

        IParameterContentModel FlowScalingContent { get; }

        IParameterContentModel VolumeScalingContent { get; }

        IMultipleChoiceQuestionModel LowFlowStopQuestion { get; }

        IParameterContentModel LowFlowStopContent { get; }

        IMultipleChoiceQuestionModel FlowScalingUnitQuestion { get; }

        IMultipleChoiceQuestionModel VolumeScalingUnitQuestion { get; }

        IParameterContentModel FlowMeterTypeContent { get; }

        /// <summary>
        /// Unlike the other members, this getter returns a view model type from the SDK's
        /// ViewModels namespace rather than a content model.
        /// </summary>
        IParameterContentViewModel FlowMeterAnalogInputModeContent { get; }

        IParameterContentModel VolumeScalingAnalogMinMaxContent { get; }

        IParameterContentModel VolumeScalingAnalogTimeBaseContent { get; }
    }
}
