/*
 * Defines the get-only content models an auto-and-manual content service exposes: fourteen
 * parameter models, four I/O parameter models and two multiple-choice questions. Consumers can
 * read these properties but not assign them. Because the interface also extends
 * INotifyPropertyChanged, change notification for them goes through the PropertyChanged event.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.SolarPump.Services.ContentService
{
    public interface IAutoAndManualContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }
        IParameterContentModel ControlInputModeContent { get; }
        IParameterContentModel KeypadConfigurationContent { get; }
        /// <summary>
        /// The terminal, not-stop and both analog reference entries are typed
        /// IIoParameterContentModel rather than IParameterContentModel. Code that handles I/O
        /// models has to cover these four properties.
        /// </summary>
        IIoParameterContentModel AutoAndManualTerminalIoContent { get; }
        IIoParameterContentModel NotStopTerminalIoContent { get; }
        IParameterContentModel ControlWordWatchdogTimeoutContent { get; }
        IMultipleChoiceQuestionModel ControlWordWatchdogRequiredQuestion { get; }
        IParameterContentModel RunDelayContent { get; }
        IMultipleChoiceQuestionModel RunDelayRequiredQuestion { get; }
        IParameterContentModel MinMaxReferenceContent { get; }
        IParameterContentModel AutoModeReferenceSelectContent { get; }
        IParameterContentModel AutoModePresetReferenceContent { get;  }
        IIoParameterContentModel AutoModeAnalogReferenceContent { get;  }
        IParameterContentModel ManualModeReferenceSelectContent { get; }
        IParameterContentModel ManualModePresetReferenceContent { get; }
        IIoParameterContentModel ManualModeAnalogReferenceContent { get; }
        IParameterContentModel MonitoringTitleContent { get; }
        IParameterContentModel AutoAndManualBoolMonitoringContent { get; }
        IParameterContentModel AutoAndManualValueMonitoringContent { get; }
        IParameterContentModel AutoAndManualWordMonitoringContent { get; }
    }
}
