/*
 * Serves one entry of a zip archive that is stored as an assembly manifest resource. Each call
 * reopens the resource and the archive. Open returns the entry stream wrapped so that disposing it
 * also closes the archive and the resource stream.
 */
using System.IO;
using System.IO.Compression;
using System.Reflection;

namespace FenveZa.DeviceSupport
{
    internal sealed class EmbeddedZipFileDataReader :
        DataReaderBase
    {
        private readonly Assembly _assembly;
        private readonly string _entryName;
        private readonly string _zipResourceName;

        public EmbeddedZipFileDataReader(string fileName, Assembly assembly,
            string zipResourceName, string entryName) : base(fileName)
        {
            _assembly = assembly;
            _entryName = entryName;
            _zipResourceName = zipResourceName;
        }

        public override long GetLength()
        {
            using (var zipStream = _assembly.GetManifestResourceStream(_zipResourceName))
            {
                using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Read))
                {
                    // ZipArchiveEntry.Length is the uncompressed size, read from the archive
                    // directory without decompressing the entry.
                    return archive.GetEntry(_entryName).Length;
                }
            }
        }

        public override Stream Open()
        {
            var zipStream = _assembly.GetManifestResourceStream(_zipResourceName);
            var archive = new ZipArchive(zipStream, ZipArchiveMode.Read);
            var innerStream = archive.GetEntry(_entryName).Open();
            // The archive and resource stream must stay open while the caller reads the entry. So
            // they are disposed only when the caller disposes the returned stream, archive first.
            return new OnDisposeStream(innerStream, () =>
            {
                archive.Dispose();
                zipStream.Dispose();
            });
        }
    }
}
