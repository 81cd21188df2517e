/*
 * Exposes content for the multi-leader page: an image title, pump node ID, IP configuration with
 * its question, sequencing and pump communications loss. Unlike most content services here, it
 * implements neither IContentService nor INotifyPropertyChanged.
 */
using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Services.ContentService.F600
{
    public interface IMultiLeaderContentService
    {
        IImageContentModel TitleContent { get; }
        IParameterContentModel PumpNodeIdContent { get; }
        IMultipleChoiceQuestionModel IpConfigurationQuestion { get; }
        IParameterContentModel IpConfigurationContent { get; }
        IParameterContentModel SequencingContent { get; }
        IParameterContentModel PumpCommunicationsLossContent { get; }
    }
}
