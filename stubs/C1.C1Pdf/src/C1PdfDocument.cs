// Stand-in for ComponentOne C1.C1Pdf (not served): a PDF document of pages holding drawn images,
// saved as a plain PDF 1.4 file with each image embedded as JPEG.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Text;

namespace C1.C1Pdf
{
    public class C1PdfDocument
    {
        private readonly SizeF _pageSize;

        public C1PdfDocument(PaperKind paperKind, bool landscape)
        {
            // A4 in points; other paper kinds are not used by the callers.
            _pageSize = landscape ? new SizeF(841.89f, 595.28f) : new SizeF(595.28f, 841.89f);
            Pages = new PageCollection();
            Pages.Add();
        }

        public FontTypeEnum FontType { get; set; }

        public ImageQualityEnum ImageQuality { get; set; }

        public PageCollection Pages { get; }

        /// <summary>Draws the image into <paramref name="rect"/> (points, from the top left) on the current (last) page.</summary>
        public void DrawImage(Image image, RectangleF rect)
        {
            int scale = ImageQuality == ImageQualityEnum.High ? 2 : 1;
            int width = System.Math.Max(1, (int)(rect.Width * scale));
            int height = System.Math.Max(1, (int)(rect.Height * scale));
            using (var bitmap = new Bitmap(width, height))
            using (var g = Graphics.FromImage(bitmap))
            using (var stream = new MemoryStream())
            {
                g.Clear(Color.White);
                g.DrawImage(image, 0, 0, width, height);
                bitmap.Save(stream, ImageFormat.Jpeg);
                Pages.Last.Images.Add(new PdfImage { Jpeg = stream.ToArray(), Width = width, Height = height, Rect = rect });
            }
        }

        public void Save(string fileName)
        {
            using (var file = File.Create(fileName))
            {
                Write(file);
            }
        }

        private void Write(Stream output)
        {
            var offsets = new List<long>();
            var pdf = new MemoryStream();
            int pageCount = Pages.Count;
            int imageCount = 0;
            foreach (var page in Pages.Items) imageCount += page.Images.Count;

            // Objects: 1 catalog, 2 pages, then per page: page, contents; then one per image.
            int firstImage = 3 + 2 * pageCount;
            WriteText(pdf, "%PDF-1.4\n");
            BeginObject(pdf, offsets, 1, "<< /Type /Catalog /Pages 2 0 R >>");
            var kids = new StringBuilder();
            for (int p = 0; p < pageCount; p++) kids.Append(3 + 2 * p).Append(" 0 R ");
            BeginObject(pdf, offsets, 2, $"<< /Type /Pages /Kids [{kids}] /Count {pageCount} >>");

            int imageNumber = firstImage;
            var images = new List<PdfImage>();
            for (int p = 0; p < pageCount; p++)
            {
                var page = Pages.Items[p];
                var xobjects = new StringBuilder();
                var content = new StringBuilder();
                for (int i = 0; i < page.Images.Count; i++)
                {
                    var image = page.Images[i];
                    xobjects.Append($"/Im{i} {imageNumber + i} 0 R ");
                    float y = _pageSize.Height - image.Rect.Bottom;
                    content.Append(string.Format(CultureInfo.InvariantCulture, "q {0} 0 0 {1} {2} {3} cm /Im{4} Do Q\n",
                        image.Rect.Width, image.Rect.Height, image.Rect.X, y, i));
                }
                imageNumber += page.Images.Count;
                images.AddRange(page.Images);
                BeginObject(pdf, offsets, 3 + 2 * p, string.Format(CultureInfo.InvariantCulture,
                    "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0} {1}] /Resources << /XObject << {2}>> >> /Contents {3} 0 R >>",
                    _pageSize.Width, _pageSize.Height, xobjects, 4 + 2 * p));
                var bytes = Encoding.ASCII.GetBytes(content.ToString());
                BeginStream(pdf, offsets, 4 + 2 * p, $"<< /Length {bytes.Length} >>", bytes);
            }

            for (int i = 0; i < images.Count; i++)
            {
                var image = images[i];
                BeginStream(pdf, offsets, firstImage + i,
                    $"<< /Type /XObject /Subtype /Image /Width {image.Width} /Height {image.Height} /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode /Length {image.Jpeg.Length} >>",
                    image.Jpeg);
            }

            long xref = pdf.Position;
            var trailer = new StringBuilder();
            trailer.Append($"xref\n0 {offsets.Count + 1}\n0000000000 65535 f \n");
            foreach (var offset in offsets) trailer.Append(offset.ToString("D10")).Append(" 00000 n \n");
            trailer.Append($"trailer\n<< /Size {offsets.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            WriteText(pdf, trailer.ToString());
            pdf.WriteTo(output);
        }

        private static void BeginObject(MemoryStream pdf, List<long> offsets, int number, string body)
        {
            offsets.Add(pdf.Position);
            WriteText(pdf, $"{number} 0 obj\n{body}\nendobj\n");
        }

        private static void BeginStream(MemoryStream pdf, List<long> offsets, int number, string dictionary, byte[] data)
        {
            offsets.Add(pdf.Position);
            WriteText(pdf, $"{number} 0 obj\n{dictionary}\nstream\n");
            pdf.Write(data, 0, data.Length);
            WriteText(pdf, "\nendstream\nendobj\n");
        }

        private static void WriteText(Stream stream, string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    public class PageCollection
    {
        internal readonly List<PdfPage> Items = new List<PdfPage>();

        public int Count => Items.Count;

        internal PdfPage Last => Items[Items.Count - 1];

        public void Add()
        {
            Items.Add(new PdfPage());
        }
    }

    internal class PdfPage
    {
        public readonly List<PdfImage> Images = new List<PdfImage>();
    }

    internal class PdfImage
    {
        public byte[] Jpeg;
        public int Width;
        public int Height;
        public RectangleF Rect;
    }
}
