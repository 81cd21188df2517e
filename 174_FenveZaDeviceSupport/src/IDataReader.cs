/*
 * Reader contract: file name, opened stream, length and hash.
 */
using System.IO;

namespace FenveZa.DeviceSupport
{
    internal interface IDataReader
    {
        string FileName { get; }

        Stream Open();

        long GetLength();

        string GetHash();
    }
}
