/*
 * Extends ITransferJob with file transfer status, file status and the bytes read, given as a byte
 * array.
 */
using FenveZa.Connection;

namespace FenveZa.Services.Transfer
{
    public interface IFileTransferJob : ITransferJob
    {
        FileTransferStatus FileTransferStatus { get; }

        FileStatus FileStatus { get; }

        byte[] BytesRead { get; }
    }
}
