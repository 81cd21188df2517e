/*
 * Content service for the S100 control setup page. It exposes a title and reference configuration
 * content, and questions on motor speed control, hardware enable and run permit, with change
 * notifications.
 */
using System.ComponentModel;

using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Services.ContentService.S100
{
    public interface IControlSetupContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }
        IParameterContentModel ReferenceConfigurationContent { get; }
        IMultipleChoiceQuestionModel MotorSpeedControlQuestion { get; }
        IMultipleChoiceQuestionModel HardwareEnableQuestion { get; }
        IMultipleChoiceQuestionModel RunPermitQuestion { get; }
    }
}
