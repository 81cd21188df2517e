/*
 * Holds file transfer settings on top of the inherited failure behaviour. Default builds a new
 * instance on each call, so every int setting here starts at zero.
 */
using System.Runtime.CompilerServices;

namespace FenveZa.Services.Transfer
{
    public class FileTransferOptions : TransferOptions
    {
        public static FileTransferOptions Default
        {
            get { return new FileTransferOptions(); }
        }

        public int WriteBufferSize { get; set; }

        public int Timeout { get; set; }

        public int PostWriteDelay { get; set; }
    }
}
