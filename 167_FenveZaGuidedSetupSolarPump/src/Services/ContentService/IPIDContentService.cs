/*
 * Declares the fourteen get-only content models a PID content service provides: eleven parameter
 * models, one analog feedback I/O model and two multiple-choice questions. PropertyChanged,
 * inherited from INotifyPropertyChanged, is the declared channel for reporting property changes.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.SolarPump.Services.ContentService
{
    public interface IPIDContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }
        IIoParameterContentModel PumpPIDAnalogFeedbackContent { get; }
        IParameterContentModel PumpPIDFeedbackSetupContent { get; }
        IParameterContentModel PumpPIDFeedbackLossSpeedContent { get; }
        IParameterContentModel PumpPIDSetpointContent { get; }
        IParameterContentModel PumpPIDGainsContent { get; }
        IParameterContentModel PumpPIDErrorResponseContent { get; }
        IParameterContentModel PumpPIDHighThresholdContent { get; }
        /// <summary>
        /// Only the two threshold sections carry question models. The feedback, setpoint, gains and
        /// error-response sections are plain parameter models.
        /// </summary>
        IMultipleChoiceQuestionModel PumpPIDHighThresholdRequiredQuestion { get; }
        IParameterContentModel PumpPIDLowThresholdContent { get; }
        IMultipleChoiceQuestionModel PumpPIDLowThresholdRequiredQuestion { get; }
        IParameterContentModel MonitoringTitleContent { get; }
        IParameterContentModel MonitoringNotRequiredContent { get; }
        IParameterContentModel PumpPIDMonitoringContent { get; }
    }
}
