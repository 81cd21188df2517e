/*
 * Holds a diagram image as a WPF BitmapImage, together with title, description, help id and legend
 * text.
 */
using System.Windows.Media.Imaging;

namespace RENLEZA.Aoi.Models.Content
{
    public interface IImageContentModel
    {
        string Title { get; set; }
        string Description { get; set; }
        BitmapImage ImageDiagram { get; set; }
        string HelpId { get; set; }
        string ImageLegend { get; set; }
    }
}
