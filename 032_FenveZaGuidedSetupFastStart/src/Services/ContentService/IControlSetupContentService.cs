/*
 * Declares the content for the control setup page: a title and reference configuration text, plus
 * multiple choice questions for motor speed control, hardware enable and run permit, whose names
 * match settings on IControlSetupCoordinator.
 */
using System.ComponentModel;
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.FastStart.Services.ContentService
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
