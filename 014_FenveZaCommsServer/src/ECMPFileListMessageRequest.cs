/*
 * Builds the payload of a file-list request. The payload is three bytes: the file handle as a
 * 16-bit value in bytes 0–1, then MaxItems in byte 2, which defaults to 10. It is sent under
 * REQ_FILE_LIST_MESSAGE_ID.
 */
using System;

namespace FenveZa.CommsServer
{
    internal class ECMPFileListMessageRequest : ECMPMessageRequestBase
    {
        public ECMPFileListMessageRequest(int fileHandle, byte maxItems = 10)
        {
            FileHandle = fileHandle;
            MaxItems = maxItems;
        }

        internal int FileHandle { get; set; }

        internal byte MaxItems { get; set; }

        internal override byte[] ToBytes()
        {
            var from = 0;
            byte[] data = new byte[3];
            // The cast keeps only the low 16 bits of FileHandle in an unchecked context. MaxItems
            // is then written into the last byte, after the two handle bytes.
            ByteManipulators.ToBigEndianBytesUINT16(data, ref from, (UInt16)FileHandle);
            data[2] = MaxItems;
            return data;
        }

        public override T_MESSAGE_ID MessageID()
        {
            return T_MESSAGE_ID.REQ_FILE_LIST_MESSAGE_ID;
        }
    }
}
