/*
 * Content service for the apply-setup page. It adds a title content model to IContentService and
 * raises property change notifications.
 */
using System.ComponentModel;

using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Services.ContentService.ApplySetup
{
    public interface IApplySetupContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }
    }
}
