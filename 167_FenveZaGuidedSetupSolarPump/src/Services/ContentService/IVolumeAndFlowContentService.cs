/*
 * Declares the ten get-only content models a volume-and-flow content service exposes: six
 * parameter models, two multiple-choice questions, one I/O parameter model and one image. Like its
 * siblings, it inherits INotifyPropertyChanged for change notification.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.SolarPump.Services.ContentService
{
    public interface IVolumeAndFlowContentService : IContentService, INotifyPropertyChanged
    {
        IMultipleChoiceQuestionModel TitleContentQuestion { get; }
        IParameterContentModel VolumeAndFlowConfigurationContent { get; }
        IIoParameterContentModel VolumeResetInputContent { get; }
        IImageContentModel VolumeAndFlowConfigurationImageContent { get; }
        /// <summary>
        /// The stop-on-volume question and its parameter model are two separate properties. The
        /// only other question model in this interface is the title.
        /// </summary>
        IMultipleChoiceQuestionModel StopOnVolumeQuestion { get; }
        IParameterContentModel StopOnVolumeContent { get; }
        IParameterContentModel MonitoringTitleContent { get; }
        IParameterContentModel MonitoringNotRequiredContent { get; }
        IParameterContentModel VolumeAndFlowMonitoringContent { get; }
        IParameterContentModel VolumeAndFlowMonitoringBitsContent { get; }
    }
}
