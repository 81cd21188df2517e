/*
 * Content service for the F600 hand-off-auto page. It covers switching selection and hand/auto
 * terminal IO, and a watchdog question with remote control and CSA content. It also covers hand
 * references, a hand mode timeout question with timeout content, and hand mode digital and analog
 * input content, including the analog input mode. A final question covers powering up in auto.
 * Property changes are notified.
 */
using System.ComponentModel;

using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Services.ContentService.HandOffAuto.F600
{
    public interface IHandOffAutoSetupContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }
        /// <summary>
        /// Unlike its siblings, this member and the IO and reference members below drop the Content
        /// suffix, so naming alone does not tell you the member types.
        /// </summary>
        IParameterContentModel SwitchingSelection { get; }
        IIoParameterContentModel HandAndAutoTerminalIo { get; }
        IMultipleChoiceQuestionModel WatchdogRequiredQuestion { get; }
        IParameterContentModel RemoteControlContent { get; }
        IParameterContentModel CsaContent { get; }
        IParameterContentModel HandReferencesContent { get; }
        IMultipleChoiceQuestionModel HandModeTimeoutQuestion { get; }
        IParameterContentModel HandModeDigitalContent { get; }
        IIoParameterContentModel HandModeAnalogInputIo { get; }
        IParameterContentModel HandModeAnalogInputIoModeContent { get; }
        IParameterContentModel HandModeTimeoutContent { get; }
        IMultipleChoiceQuestionModel PowerUpInAutoQuestion { get; }
    }
}
