/*
 * Holds the data for one image content page: a title, a description, a diagram image, a help id, a
 * legend and a display width. Callers set values on the nested Builder and call Build, which
 * copies them into a view model whose properties are then read-only. ImageWidth is the only
 * exception: it starts at the builder's value (400 unless changed) and can later be replaced
 * through SetImageWidth.
 */
using System.Windows.Media.Imaging;

namespace RENLEZA.Aoi.ViewModels.Content
{
    public sealed class ImageContentViewModel : IImageContentViewModel
    {
        private ImageContentViewModel(Builder builder)
        {
            Title = builder.Title;
            Description = builder.Description;
            ImageDiagram = builder.ImageDiagram;
            HelpId = builder.HelpId;
            ImageWidth = builder.ImageWidth;
            ImageLegend = builder.ImageLegend;
        }

        public string Title { get; }

        public string Description { get; }

        public BitmapImage ImageDiagram { get; }

        public string HelpId { get; }

        /// <summary>
        /// The private setter allows SetImageWidth to change this after construction, while other
        /// code can only read it.
        /// </summary>
        public int ImageWidth { get; private set; }

        public string ImageLegend { get; }

        /// <summary>
        /// Only assigns the value. Nothing in this class raises a change notification when the
        /// width changes.
        /// </summary>
        public void SetImageWidth(int width)
        {
            ImageWidth = width;
        }

        public class Builder
        {
            public string Title { get; set; }

            public string Description { get; set; }

            public BitmapImage ImageDiagram { get; set; }

            public string HelpId { get; set; }

            /// <summary>
            /// IgnoreMap makes AutoMapper skip this property when it maps onto the builder, so the
            /// width stays 400 unless it is set by hand.
            /// </summary>
            [AutoMapper.IgnoreMap]
            public int ImageWidth { get; set; } = 400;

            public string ImageLegend { get; set; }
            public IImageContentViewModel Build()
            {
                return new ImageContentViewModel(this);
            }
        }
    }
}
