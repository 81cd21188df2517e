/*
 * Diagram content that pairs an image model with parameter content blocks placed at points.
 */
using System.Collections.Generic;

namespace FenveZa.GuidedSetup.Shared.Models.Content
{
    public interface IDiagramContentModel
    {
        IImageContentModel Image { get; set; }

        IEnumerable<IPointParameterContentModel> Parameters { get; set; }
    }
}
