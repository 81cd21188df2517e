/*
 * Content service for the H300 motor setup page. It exposes only control configuration and
 * nameplate parameter content, with change notifications.
 */
using System.ComponentModel;

using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Services.ContentService.MotorSetup.H300
{
    public interface IMotorSetupContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel ControlConfigurationContent { get; }
        IParameterContentModel NameplateParametersContent { get; }    
    }
}
