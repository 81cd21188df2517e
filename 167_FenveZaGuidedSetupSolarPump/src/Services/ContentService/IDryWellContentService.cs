/*
 * Lists the twelve get-only content models a dry-well content service must supply: eight parameter
 * models, two multiple-choice questions, one image and one I/O parameter model. The inherited
 * PropertyChanged event is how bound consumers learn of property changes.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.SolarPump.Services.ContentService
{
    public interface IDryWellContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }
        IParameterContentModel DryWellModeSetupContent { get; }
        IParameterContentModel DryWellLoadDetectionContent { get; }
        IMultipleChoiceQuestionModel DryWellLoadDetectionRequiredQuestion { get; }
        IImageContentModel DryWellLoadDetectionImageContent { get; }
        IIoParameterContentModel DryWellSwitchIoDetectionContent { get; }
        IMultipleChoiceQuestionModel DryWellSwitchDetectionRequiredQuestion { get; }
        IParameterContentModel DryWellDelaySetupContent { get; }
        IParameterContentModel MonitoringTitleContent { get; }
        /// <summary>
        /// Most sibling services declare this next to MonitoringTitleContent. It is absent from the
        /// auto-and-manual, start-and-stop, status and motor-setup interfaces, so shared code
        /// cannot assume every service has it.
        /// </summary>
        IParameterContentModel MonitoringNotRequiredContent { get; }
        IParameterContentModel DryWellMonitoringContent { get; }
        IParameterContentModel DryWellMonitoringBitsContent { get; }
    }
}
