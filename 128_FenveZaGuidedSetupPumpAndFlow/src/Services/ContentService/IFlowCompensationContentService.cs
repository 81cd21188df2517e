/*
 * Exposes the flow compensation page content with property change notification. The content is a
 * parameter title, an image, a required question, the compensation diagram and the number-of-pumps
 * parameters.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService
{
    public interface IFlowCompensationContentService : IContentService, System.ComponentModel.INotifyPropertyChanged
	{
        IParameterContentModel TitleContent { get; }
        IImageContentModel ImageContent { get; }
        IMultipleChoiceQuestionModel FlowCompensationRequiredQuestion { get; }
        IDiagramContentModel FlowCompensationDiagramContentModel { get; }
        IParameterContentModel NumberOfPumpsParameterContentModel { get; }
    }
}
