/*
 * Declares the eight get-only models of a cascade content service: seven parameter or I/O
 * parameter entries and one image. Unlike most sibling services it has no multiple-choice
 * question. Its INotifyPropertyChanged base gives implementers a PropertyChanged event for
 * reporting changes.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.GuidedSetup.Shared.Services.ContentService;
using System.ComponentModel;

namespace FenveZa.GuidedSetup.SolarPump.Services.ContentService
{
    public interface ICascadeContentService : IContentService, INotifyPropertyChanged
    {
        IParameterContentModel TitleContent { get; }
        IImageContentModel CascadeWiringImageContent { get; }
        IIoParameterContentModel CascadeLeaderControlIOContent { get; }
        IIoParameterContentModel CascadeAssistControlIOContent { get; }
        IParameterContentModel CascadeAssistWakeAndSleepContent { get; }
        IParameterContentModel MonitoringTitleContent { get; }
        IParameterContentModel MonitoringNotRequiredContent { get; }
        IParameterContentModel CascadeMonitoringContent { get; }
    }
}
