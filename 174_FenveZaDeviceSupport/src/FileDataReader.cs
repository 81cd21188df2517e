/*
 * Serves a file on disk as readable data. Its length comes from file metadata without opening the
 * file.
 */
using System.IO;

namespace FenveZa.DeviceSupport
{
    internal sealed class FileDataReader :
        DataReaderBase
    {
        private readonly string _filePath;

        public FileDataReader(string fileName, string fullPath) : base(fileName)
        {
            _filePath = fullPath;
        }

        public override long GetLength() => new FileInfo(_filePath).Length;

        /// <summary>
        /// FileShare.ReadWrite allows opening while other handles read or write the file; reads use
        /// a 16777216-byte buffer.
        /// </summary>
        public override Stream Open() =>
            new FileStream(_filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 16777216);
    }
}
