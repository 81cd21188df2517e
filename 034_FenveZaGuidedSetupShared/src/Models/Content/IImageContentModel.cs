/*
 * Image content: title, description, WPF bitmap, help identifier and legend text, all of them
 * settable.
 */
using System.Windows.Media.Imaging;

namespace FenveZa.GuidedSetup.Shared.Models.Content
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
