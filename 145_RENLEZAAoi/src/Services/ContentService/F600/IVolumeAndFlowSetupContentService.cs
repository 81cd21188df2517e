/*
 * Content service for the F600 volume and flow page, and the largest here. It exposes a question
 * on whether a flow meter is fitted, with the flow meter's IO, type and analog input mode. It also
 * exposes scaling content for flow and volume, each with a unit question, analog minimum/maximum
 * and time-base content for volume scaling, and a low-flow stop question with its content. Changes
 * are notified.
 */
using System.ComponentModel;

using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.ViewModels.Content;

namespace RENLEZA.Aoi.Services.ContentService.F600
{
    public interface IVolumeAndFlowSetupContentService : IContentService, INotifyPropertyChanged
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
        /// This is the only member typed as IParameterContentViewModel rather than a content model,
        /// which is why the ViewModels.Content namespace is imported.
        /// </summary>
        IParameterContentViewModel FlowMeterAnalogInputModeContent { get; }
        IParameterContentModel VolumeScalingAnalogMinMaxContent { get; }
        IParameterContentModel VolumeScalingAnalogTimeBaseContent { get; }
    }
}
