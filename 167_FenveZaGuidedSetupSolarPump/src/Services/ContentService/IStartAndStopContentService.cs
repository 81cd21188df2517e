/*
 * Declares the seventeen get-only content models a start-and-stop content service supplies: ten
 * parameter models, four multiple-choice questions and three I/O parameter models. It inherits
 * INotifyPropertyChanged, so implementers announce property changes through PropertyChanged.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.SolarPump.Services.ContentService
{
    public interface IStartAndStopContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }
        IParameterContentModel WakeAndSleepContent { get; }
        IMultipleChoiceQuestionModel WakeAndSleepPreSleepBoostRequiredQuestion { get; }
        IParameterContentModel WakeAndSleepPreSleepContent { get; }
        IParameterContentModel PipeFillModeContent { get; }
        IParameterContentModel PipeFillContent { get; }
        IIoParameterContentModel FlowSwitchIoContent { get; }
        IMultipleChoiceQuestionModel TankLevelHighSwitchRequiredQuestion { get; }
        IParameterContentModel TankLevelHighSwitchContent { get; }
        IIoParameterContentModel TankLevelHighSwitchIoContent { get; }
        /// <summary>
        /// The no-flow switch question has a parameter model beside it but no I/O model. The
        /// tank-level high switch and timer-scheduling questions each come with an I/O parameter
        /// model.
        /// </summary>
        IMultipleChoiceQuestionModel NoFlowSwitchRequiredQuestion { get; }
        IParameterContentModel NoFlowSwitchContent { get; }
        IMultipleChoiceQuestionModel TimerSchedulingInputRequiredQuestion { get; }
        IIoParameterContentModel TimerSchedulingInputIoContent { get; }
        IParameterContentModel MonitoringTitleContent { get; }
        IParameterContentModel StartAndStopMonitoringContent { get; }
        IParameterContentModel StartAndStopMonitoringBitsContent { get; }
    }
}
