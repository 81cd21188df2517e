/*
 * Holds an image content item's title, description, bitmap diagram, legend and help id as plain
 * settable properties that raise no change notification.
 */
using System.Windows.Media.Imaging;

namespace RENLEZA.Aoi.Models.Content
{
    public sealed class ImageContentModel : IImageContentModel
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public BitmapImage ImageDiagram { get; set; }
        public string HelpId { get; set; }
        public string ImageLegend { get; set; }
    }
}
