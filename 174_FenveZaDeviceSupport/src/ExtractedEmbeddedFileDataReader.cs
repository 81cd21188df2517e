/*
 * Serves an embedded resource through a copy extracted into a subdirectory of the temp folder, so
 * callers read an ordinary file. The resource hash is computed once, at construction, by reading
 * the whole resource. Both GetHash and Open reuse it, and Open rewrites the extracted copy
 * whenever the copy's hash differs.
 */
using System.IO;
using System.Reflection;

namespace FenveZa.DeviceSupport
{
    internal sealed class ExtractedEmbeddedFileDataReader :
        DataReaderBase
    {
        private readonly string _extractionDirectory;
        private readonly string _extractionFileName;
        private readonly string _hash;
        private readonly string _resourceName;

        public ExtractedEmbeddedFileDataReader(string fileName, Assembly assembly,
            string resourceName, string extractionPath) : base(fileName)
        {
            Assembly = assembly;
            _resourceName = resourceName;

            // The directory part of extractionPath becomes a subdirectory of the temp folder, and
            // the file part names the extracted file.
            _extractionDirectory = Path.GetDirectoryName(extractionPath);
            _extractionFileName = Path.GetFileName(extractionPath);

            using (var stream = Assembly.GetManifestResourceStream(_resourceName))
            {
                _hash = ComputeHash(stream);
            }
        }

        public Assembly Assembly { get; }

        public override string GetHash() => _hash;

        public override long GetLength()
        {
            using (var stream = Assembly.GetManifestResourceStream(_resourceName))
            {
                return stream.Length;
            }
        }

        public override Stream Open()
        {
            // CreateSubdirectory also succeeds when the folder already exists, so repeated opens
            // reuse it.
            var folder = DeviceSupportProvider.GetTempFolder().CreateSubdirectory(_extractionDirectory).FullName;
            var extractedFile = Path.Combine(folder, _extractionFileName);

            if (File.Exists(extractedFile))
            {
                // Deletion waits until the hashing stream is disposed, so the file is no longer
                // held open when File.Delete runs.
                var delete = false;
                using (var extractedStream = File.OpenRead(extractedFile))
                {
                    if (ComputeHash(extractedStream) != _hash)
                    {
                        delete = true;
                    }
                }

                if (delete)
                {
                    File.Delete(extractedFile);
                }
            }

            // This is reached both when no copy existed and when a stale copy was just deleted.
            if (!File.Exists(extractedFile))
            {
                using (var stream = Assembly.GetManifestResourceStream(_resourceName))
                {
                    // FileMode.Create truncates any file already at this path.
                    using (var extractStream = File.Open(extractedFile, FileMode.Create))
                    {
                        stream.CopyTo(extractStream);
                        extractStream.Flush();
                    }
                }
            }

            return File.OpenRead(extractedFile);
        }
    }
}
