/*
 * Serves one assembly manifest resource as readable data under a given file name. It opens a fresh
 * resource stream for each call to Open or GetLength.
 */
using System.IO;
using System.Reflection;

namespace FenveZa.DeviceSupport
{
    internal sealed class EmbeddedFileDataReader :
        DataReaderBase
    {
        private readonly string _resourceName;

        public EmbeddedFileDataReader(string fileName, Assembly assembly,
            string resourceName) : base(fileName)
        {
            Assembly = assembly;
            _resourceName = resourceName;
        }

        public Assembly Assembly { get; }

        public override long GetLength()
        {
            // The length comes from a stream opened just for this call, which is disposed before
            // returning.
            using (var stream = Open())
            {
                return stream.Length;
            }
        }

        /// <summary>
        /// GetManifestResourceStream returns null when the assembly has no resource with this name.
        /// </summary>
        public override Stream Open() => Assembly.GetManifestResourceStream(_resourceName);
    }
}
