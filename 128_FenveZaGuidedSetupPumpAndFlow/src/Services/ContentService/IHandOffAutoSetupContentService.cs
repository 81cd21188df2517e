/*
 * Exposes the hand-off-auto page content with property change notification. Three multiple-choice
 * questions (watchdog, hand mode timeout and power up in auto) sit alongside parameter and I/O
 * content for switching, terminals, remote control, hand references and hand mode analog input.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService
{
    public interface IHandOffAutoSetupContentService : IContentService, System.ComponentModel.INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }
        IParameterContentModel SwitchingSelection { get; }
        IIoParameterContentModel HandAndAutoTerminalIo { get; }
        IMultipleChoiceQuestionModel WatchdogRequiredQuestion { get; }
        IParameterContentModel RemoteControlContent { get; }
        IParameterContentModel CsaContent { get; }
        IParameterContentModel HandReferencesContent { get; }
        IMultipleChoiceQuestionModel HandModeTimeoutQuestion { get; }
        IParameterContentModel HandModeDigitalContent { get; }
        /// <summary>
        /// The hand mode analog input has I/O content here and a separate mode parameter in
        /// HandModeAnalogInputIoModeContent.
        /// </summary>
        IIoParameterContentModel HandModeAnalogInputIo { get; }
        IParameterContentModel HandModeAnalogInputIoModeContent { get; }
        IParameterContentModel HandModeTimeoutContent { get; }
        IMultipleChoiceQuestionModel PowerUpInAutoQuestion { get; }
    }
}
