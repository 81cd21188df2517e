/*
 * Builds encoder type and feedback location content from an encoder model passed in on each call,
 * so the content follows whichever model is given.
 */
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Models.EncoderSlot;

namespace RENLEZA.Aoi.Services.ContentService.Encoder.F600
{
    public interface IEncoderViewModelContentService
    {
        IParameterContentModel EncoderTypeContent(IEncoderModel model);

        IParameterContentModel FeedbackLocationContent(IEncoderModel model);
    }
}
