using System;
using System.IO;
using System.IO.Compression;

namespace FenveZa.Connect.Views.KeypadTool.Files
{
    /// <summary>
    /// A keypad language file (.keypadlang): a zip holding the language's string database "strings.db" and,
    /// optionally, the fonts it needs "fonts.bin" (chosen; the container is given nowhere). Open unpacks it to a
    /// temporary folder, which Cleanup removes.
    /// </summary>
    public class KeypadFileHandler
    {
        public const string StringsEntry = "strings.db", FontsEntry = "fonts.bin";

        private string _folder;

        public StringsFile StringsFile { get; private set; }

        public FontFile FontFile { get; private set; }

        /// <summary>False when the file is not such a zip or its string database is not valid.</summary>
        public bool Open(string path)
        {
            Cleanup();
            _folder = Path.Combine(Path.GetTempPath(), "keypadlang" + Guid.NewGuid().ToString("N"));
            try
            {
                ZipFile.ExtractToDirectory(path, _folder);
            }
            catch (Exception e) when (e is IOException || e is InvalidDataException || e is UnauthorizedAccessException)
            {
                return false;
            }
            StringsFile = StringsFile.Open(Path.Combine(_folder, StringsEntry), 0);
            string fonts = Path.Combine(_folder, FontsEntry);
            FontFile = File.Exists(fonts) ? new FontFile(fonts) : null;
            return StringsFile.IsValid && (FontFile == null || FontFile.IsValid);
        }

        public void Cleanup()
        {
            if (_folder != null && Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
            _folder = null;
            StringsFile = null;
            FontFile = null;
        }
    }
}
