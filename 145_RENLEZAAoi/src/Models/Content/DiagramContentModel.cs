/*
 * A plain settable holder that pairs a diagram image with the parameters placed on it, each at its
 * point.
 */
using System.Collections.Generic;

namespace RENLEZA.Aoi.Models.Content
{
    /// <summary>
    /// Implementation of the <see cref="IDiagramContentModel"/>
    /// </summary>
    public sealed class DiagramContentModel : IDiagramContentModel
    {
        public IImageContentModel Image { get; set; }

        public IEnumerable<IPointParameterContentModel> Parameters { get; set; }
    }
}
