/*
 * Builds encoder type and feedback location content on each call from the encoder model passed in,
 * rather than holding fixed properties.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService.Encoder
{
    using FenveZa.GuidedSetup.Shared.Models.Content;
    using FenveZa.GuidedSetup.Shared.Models.EncoderSlot;

    public interface IEncoderViewModelContentService
    {
        IParameterContentModel EncoderTypeContent(IEncoderModel model);

        IParameterContentModel FeedbackLocationContent(IEncoderModel model);
    }
}
