/*
 * A transfer job that also reports its file transfer status, its file status and the bytes it
 * read.
 */
using FenveZa.Connection;

namespace FenveZa.Transfers
{
    public interface IFileTransferJob : ITransferJob
    {
        FileTransferStatus FileTransferStatus { get; }
        FileStatus FileStatus { get; }

        byte[] BytesRead { get; }
    }
}
