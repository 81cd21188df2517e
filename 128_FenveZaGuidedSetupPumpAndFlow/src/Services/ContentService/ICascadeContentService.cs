/*
 * Exposes the cascade setup page content on top of IContentService, with property change
 * notification. The content covers an image title, assist control parameters, a soft starters
 * question, assist I/O, sequencing and starts-per-hour.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService
{
    public interface ICascadeContentService : IContentService, System.ComponentModel.INotifyPropertyChanged
    {
        IImageContentModel TitleContent { get; }
        IParameterContentModel AssistControlContent { get; }
        IMultipleChoiceQuestionModel AssistSoftStartersQuestion { get; }
        IIoParameterContentModel AssistControlIoContent { get; }
        IParameterContentModel SequencingContent { get; }
        IParameterContentModel StartsPerHourContent { get; }
    }
}
