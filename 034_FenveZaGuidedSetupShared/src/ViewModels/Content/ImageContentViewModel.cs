/*
 * Holds the title, description, bitmap, help id, width and legend of one image block, copied once
 * from a Builder. The constructor is private, so Builder.Build is the only way to create one.
 * After that, only ImageWidth can change, through SetImageWidth.
 */
using System.Windows.Media.Imaging;

using AutoMapper;

namespace FenveZa.GuidedSetup.Shared.ViewModels.Content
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

        public int ImageWidth { get; private set; }

        public string ImageLegend { get; }

        /// <summary>
        /// Nothing here raises a change notification, so a bound view only sees the new width when
        /// it reads the value again.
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
            /// Defaults to 400 when not set. AutoMapper skips this member, so a mapped Builder
            /// keeps the default unless code sets it.
            /// </summary>
            [IgnoreMap]
            public int ImageWidth { get; set; } = 400;

            public string ImageLegend { get; set; }

            public IImageContentViewModel Build()
            {
                return new ImageContentViewModel(this);
            }
        }
    }
}
