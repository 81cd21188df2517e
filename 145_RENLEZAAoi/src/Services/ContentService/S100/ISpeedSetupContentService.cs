/*
 * Content service for the S100 speed setup page. It covers acceleration, speed references, jog and
 * speed limit content, and raises change notifications.
 */
using System.ComponentModel;

using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Services.ContentService.S100
{
    public interface ISpeedSetupContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel AccelerationContent { get; }
        IParameterContentModel SpeedReferencesContent { get; }
        IParameterContentModel JogContent { get; }
        IParameterContentModel SpeedLimitContent { get; }
    }
}
