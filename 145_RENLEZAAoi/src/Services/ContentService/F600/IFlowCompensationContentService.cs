/*
 * Content service for the F600 flow compensation page. It combines a title, an image, a question
 * on whether flow compensation is required, a diagram model and the number-of-pumps parameter
 * content, and raises change notifications.
 */
using System.ComponentModel;

using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Services.ContentService.F600
{
    public interface IFlowCompensationContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }
        IImageContentModel ImageContent { get; }
        IMultipleChoiceQuestionModel FlowCompensationRequiredQuestion { get; }
        IDiagramContentModel FlowCompensationDiagramContentModel { get; }
        IParameterContentModel NumberOfPumpsParameterContentModel { get; }
    }
}
