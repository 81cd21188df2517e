/*
 * An image panel with its text, help id and legend. Its width is read-only as a property but can
 * be changed through SetImageWidth.
 */
namespace RENLEZA.Aoi.ViewModels.Content
{
	using System.Windows.Media.Imaging;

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
