/*
 * Exposes the multi-leader page content: an image title, node ID, an IP configuration question and
 * its parameters, sequencing, and communications loss. Unlike the other content services, it
 * extends neither IContentService nor INotifyPropertyChanged.
 */
using FenveZa.GuidedSetup.Shared.Models.Content;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;

namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService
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
