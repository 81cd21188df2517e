/*
 * Content service for the F600 motor setup page. It exposes control configuration and nameplate
 * parameters, plus a thermal protection question with its IO content, and raises change
 * notifications.
 */
using System.ComponentModel;

using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Services.ContentService.MotorSetup.F600
{
    public interface IMotorSetupContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel ControlConfigurationContent { get; }
        IIoParameterContentModel ThermalProtectionIoContent { get; }
        IMultipleChoiceQuestionModel ThermalProtectionQuestion { get; }
        IParameterContentModel NameplateParametersContent { get; }    
    }
}
