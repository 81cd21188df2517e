/*
 * Pairs a diagram image with parameter content placed at points on it.
 */
using System.Collections.Generic;

namespace RENLEZA.Aoi.Models.Content
{
    public interface IDiagramContentModel
    {
        IImageContentModel Image { get; set; }
        IEnumerable<IPointParameterContentModel> Parameters { get; set; }
    }
}
