/*
 * Content contract for hand-off-auto setup pages that raises property changes. It provides
 * parameter content for each section, IO content for the hand and auto terminals, and
 * multiple-choice questions on whether a watchdog and a hand-mode timeout are wanted.
 */
using RENLEZA.Aoi.Models.Content;
using System.ComponentModel;

namespace RENLEZA.Aoi.Services.ContentService.F600
{
    public interface IHandOffAutoSetupContentService : IContentService, INotifyPropertyChanged
    {
        // Title page
        IParameterContentModel TitleContent { get; }

        // Logic Command & Reference
        IParameterContentModel SwitchingSelection { get; }

        IIoParameterContentModel HandAndAutoTerminalIo { get; }

        IMultipleChoiceQuestionModel WatchdogRequiredQuestion { get; }

        IParameterContentModel RemoteControl { get; }

        IParameterContentModel CsaContent { get; }

        IParameterContentModel HandReferences { get; }

        IMultipleChoiceQuestionModel HandModeTimeoutQuestion { get; }

        IParameterContentModel HandModeTimeout { get; }
    }
}
