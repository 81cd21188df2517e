/*
 * Declares the eleven get-only content models of a pump-cleaning content service: six parameter
 * models, three multiple-choice questions, one I/O parameter model and one image. Change
 * notification goes through the inherited INotifyPropertyChanged event.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.SolarPump.Services.ContentService
{
    public interface IPumpCleaningContentService : IContentService, INotifyPropertyChanged
    {
        /// <summary>
        /// Here the title is a multiple-choice question rather than the IParameterContentModel
        /// TitleContent that most sibling services declare. Code that expects TitleContent cannot
        /// treat this service the same way.
        /// </summary>
        IMultipleChoiceQuestionModel TitleContentQuestion { get; }
        IMultipleChoiceQuestionModel RunBackwardsContentQuestion { get; }
        IIoParameterContentModel ManualCleanInputContent { get; }
        IMultipleChoiceQuestionModel TimeIntervalContentQuestion { get; }
        IParameterContentModel TimeIntervalCleaningContent { get; }
        IParameterContentModel PumpCleaningProfileContent { get; }
        IImageContentModel PumpCleaningProfileImageContent { get; }
        IParameterContentModel MonitoringTitleContent { get; }
        IParameterContentModel MonitoringNotRequiredContent { get; }
        IParameterContentModel PumpCleaningMonitoringContent { get; }
        IParameterContentModel PumpCleaningMonitoringBitsContent { get; }
    }
}
