/*
 * Exposes one read-only parameter content model for a page's title.
 */
namespace FenveZa.GuidedSetup.PumpAndFlow.Services.ContentService.Encoder
{
    using FenveZa.GuidedSetup.Shared.Models.Content;

    public interface IEncoderPageContentService
    {
        IParameterContentModel TitleContent { get; }
    }
}
