/*
 * Exposes only the title content model for the F600 encoder page.
 */
using RENLEZA.Aoi.Models.Content;

namespace RENLEZA.Aoi.Services.ContentService.Encoder.F600
{
    public interface IEncoderPageContentService
    {
        IParameterContentModel TitleContent { get; }
    }
}
