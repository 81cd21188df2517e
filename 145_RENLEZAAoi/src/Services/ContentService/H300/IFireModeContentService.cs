/*
 * Content service for the H300 fire mode page. A question controls the fire mode parameter content
 * and its IO content. A title is also exposed, and changes are notified.
 */
using System.ComponentModel;

using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Services.ContentService.H300
{
    public interface IFireModeContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }
        IMultipleChoiceQuestionModel FireModeQuestion { get; }
        IParameterContentModel FireModeContent { get; }
        IIoParameterContentModel FireModeIoContent { get; }
    }
}
