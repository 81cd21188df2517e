/*
 * Content service for the F600 cascade page. It exposes an image title, assist control parameters
 * with their IO content, a question about assist soft starters, and content for sequencing and
 * starts per hour. Changes are raised through INotifyPropertyChanged.
 */
using System.ComponentModel;

using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Services.ContentService.F600
{
    public interface ICascadeContentService : IContentService, INotifyPropertyChanged
    {
        IImageContentModel TitleContent { get; }
        IParameterContentModel AssistControlContent { get; }
        IMultipleChoiceQuestionModel AssistSoftStartersQuestion { get; }
        IIoParameterContentModel AssistControlIoContent { get; }
        IParameterContentModel SequencingContent { get; }
        IParameterContentModel StartsPerHourContent { get; }
    }
}
