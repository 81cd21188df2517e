/*
 * Content service for the PlcCm encoder page. It exposes sensorless settings, feedback mode and
 * motor control feedback content, and raises property change notifications.
 */
using System.ComponentModel;

using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Services.ContentService.Encoder.PlcCm
{
    public interface IEncoderPageContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel SensorlessSettingsContent { get; }
        IParameterContentModel FeedbackModeContent { get; }
        IParameterContentModel MotorControlFeedbackContent { get; }
    }
}
