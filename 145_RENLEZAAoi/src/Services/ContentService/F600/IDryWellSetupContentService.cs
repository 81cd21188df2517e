/*
 * Supplies the dry well page's title, a question on whether dry well is required, and the dry well
 * parameter content, with change notifications.
 */
using System.ComponentModel;

using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Services.ContentService.F600
{
    public interface IDryWellSetupContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }
        IMultipleChoiceQuestionModel DryWellRequiredQuestion { get; }
        IParameterContentModel DryWellContent { get; }
    }
}
