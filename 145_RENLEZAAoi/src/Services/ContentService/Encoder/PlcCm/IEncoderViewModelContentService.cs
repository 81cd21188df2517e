/*
 * Builds each piece of encoder content from an encoder model passed in on every call rather than
 * from stored state. Every method takes IEncoderModel except AmcSetupContent.
 */
using RENLEZA.Aoi.Models.Content;
using RENLEZA.Aoi.Models.EncoderSlot;

namespace RENLEZA.Aoi.Services.ContentService.Encoder.PlcCm
{
    public interface IEncoderViewModelContentService
    {
        IParameterContentModel EncoderTypeContent(IEncoderModel model);

        IParameterContentModel LinearFeedbackContent(IEncoderModel model);

        IParameterContentModel SetupContent(IEncoderModel model);

        IParameterContentModel ThermistorContent(IEncoderModel model);

        /// <summary>
        /// This is the only method that takes IEncoderWithAmcModel, so AMC setup content needs a
        /// model of that type.
        /// </summary>
        IParameterContentModel AmcSetupContent(IEncoderWithAmcModel model);

        IParameterContentModel AdvancedSetupContent(IEncoderModel model);
    }
}
