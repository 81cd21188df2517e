/*
 * A base class for readers of a named file. Subclasses supply the length and the stream, and the
 * default hash reads the whole opened stream through SHA-256.
 */
using System.IO;
using System.Security.Cryptography;

namespace FenveZa.DeviceSupport;

internal abstract class DataReaderBase : IDataReader
{
    protected DataReaderBase(string fileName)
    {
        FileName = fileName;
    }

    public string FileName { get; }

    public abstract long GetLength();

    public virtual string GetHash()
    {
        using var stream = Open();
        return ComputeHash(stream);
    }

    public abstract Stream Open();

    protected virtual string ComputeHash(Stream stream)
    {
        using var sha256 = new SHA256Managed();
        var hashContents = sha256.ComputeHash(stream);
        // BitConverter gives dash-separated uppercase hex, so the dashes are stripped: bytes 0xAB
        // 0x01 become "AB-01" and then "AB01".
        return System.BitConverter.ToString(hashContents).Replace("-", string.Empty);
    }
}
