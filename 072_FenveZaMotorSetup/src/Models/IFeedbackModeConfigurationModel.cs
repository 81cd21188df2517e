/*
 * Exposes a sensorless flag for feedback-mode settings, with change notification.
 */
using System.ComponentModel;

namespace FenveZa.MotorSetup.Models
{
    public interface IFeedbackModeConfigurationModel : INotifyPropertyChanged
    {
        bool Sensorless { get; set; }
    }
}
