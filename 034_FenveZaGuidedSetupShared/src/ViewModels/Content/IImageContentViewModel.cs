/*
 * Exposes an image with its title, description, legend, help id and width; only SetImageWidth
 * changes the width.
 */
using System.Windows.Media.Imaging;

namespace FenveZa.GuidedSetup.Shared.ViewModels.Content
{
    public interface IImageContentViewModel
    {
        string Title { get; }
        string Description { get; }
        BitmapImage ImageDiagram { get; }
        string HelpId { get; }
        int ImageWidth { get; }
        string ImageLegend { get; }

        void SetImageWidth(int width);
    }
}
