/*
 * Content service for the S100 motor setup page that adds just a title content model, with change
 * notifications.
 */
using System.ComponentModel;

using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Services.ContentService.MotorSetup.S100
{
    public interface IMotorSetupContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }
    }
}
