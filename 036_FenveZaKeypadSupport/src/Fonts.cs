using System;
using System.IO;
using System.Text;

namespace FenveZa.KeypadSupport
{
    /// <summary>
    /// The keypad's font file, made from the Fonts resource. Its layout is chosen (the tree gives none): bytes 0-3
    /// "KFNT", 4-7 the font version, 8-11 the length of the font data that follows (little-endian). The glyph data
    /// itself is given nowhere, so the resource is empty.
    /// </summary>
    public static class Fonts
    {
        public const string Signature = "KFNT";
        public const int HeaderSize = 12;

        /// <summary>The version of the fonts this program sends, major.minor.build.revision a byte each (1.0.0.0, chosen).</summary>
        public static int Version => 0x01000000;

        public static void GetFontFile(string path)
        {
            byte[] data = Resources.Fonts ?? new byte[0];
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(Encoding.ASCII.GetBytes(Signature));
                writer.Write(Version);
                writer.Write(data.Length);
                writer.Write(data);
            }
        }
    }
}
