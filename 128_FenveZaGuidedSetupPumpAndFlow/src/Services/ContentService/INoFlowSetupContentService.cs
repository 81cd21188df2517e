/*
 * Exposes the no-flow page content as an IContentService without INotifyPropertyChanged. The
 * content covers titles for the page and its stop system section, flow switch parameters and I/O,
 * software detection parameters, and a question for each of the flow switch and software
 * detection.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService
{
    public interface INoFlowSetupContentService : IContentService
    {
        IParameterContentModel TitleContent { get; }
        IParameterContentModel FlowSwitchContent { get; }
        IParameterContentModel StopSystemTitleContent { get; }
        IParameterContentModel SoftwareDetectionContent { get; }
        IIoParameterContentModel FlowSwitchIoContent { get; }
        IMultipleChoiceQuestionModel FlowSwitchQuestion { get; }
        IMultipleChoiceQuestionModel SoftwareDetectionQuestion { get; }
    }
}
