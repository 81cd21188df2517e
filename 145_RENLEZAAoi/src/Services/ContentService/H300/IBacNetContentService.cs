/*
 * Content service for the H300 BACnet page. It exposes content for when setup does not apply, the
 * communications protocol, and user BACnet parameters behind a question, with change
 * notifications.
 */
using System.ComponentModel;

using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Services.ContentService.H300
{
    public interface IBacNetContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel SetupNotApplicableContent { get; }
        IParameterContentModel BacNetCommunicationsProtocolContent { get; }
        IMultipleChoiceQuestionModel UserBacNetParametersQuestion { get; }
        IParameterContentModel BacNetUserParametersContent { get; }
    }
}
