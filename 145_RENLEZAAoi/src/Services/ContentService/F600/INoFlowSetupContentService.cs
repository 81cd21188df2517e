/*
 * Content service for the F600 no-flow page. It pairs two multiple-choice questions with their
 * content: one for a flow switch, which also has IO content, and one for software detection. A
 * title and a stop-system title are also exposed. Property changes are notified.
 */
using System.ComponentModel;

using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Services.ContentService.F600
{
    public interface INoFlowSetupContentService : IContentService, INotifyPropertyChanged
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
