/*
 * File transfer settings, all zero until set; Default builds a new instance on every read.
 */
namespace FenveZa.Transfers {
    public class FileTransferOptions : TransferOptions {
        public static FileTransferOptions Default => new FileTransferOptions();
        public int WriteBufferSize { get; set; }
        public int Timeout { get; set; }
        public int PostWriteDelay { get; set; }
    }
}
