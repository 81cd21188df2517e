/*
 * Describes an open-file request: a name, a FileAccessMode and a relative handle. Factories build
 * it for read, create (used for writing) and info modes. ToBytes encodes the access mode byte, a
 * zero byte and the name as written by ToBigEndianBytesSTRING, then trims the buffer to the bytes
 * actually used. ECMPFileOpenResponse carries the resulting status and handle.
 */
using System;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Class representing a file open request to send to comms.
    /// </summary>
    public class ECMPFileOpenRequest : ECMPUserRequest
    {
        public String FileName { get; set; }
        public FileAccessMode AccessMode { get; set; }
        public int RelativeToFileHandle { get; set; }

        public ECMPFileOpenRequest()
        {
            FileName = "";
            AccessMode = new FileAccessMode();
            RelativeToFileHandle = 0;
        }
        public ECMPFileOpenRequest(T_FILE_MODE mode, String filename)
        {
            FileName = filename;
            AccessMode = new FileAccessMode { Mode = mode };
            RelativeToFileHandle = 0;
        }

        /// <summary>
        /// The three factories differ only in Mode. Each one explicitly sets blocking, non-relative
        /// access and a relative handle of 0.
        /// </summary>
        public static ECMPFileOpenRequest CreateFileReadMessage(String FileName)
        {
            var AccessMode = new FileAccessMode();


            AccessMode.NonBlocking = false;
            AccessMode.Relative = false;
            AccessMode.Mode = T_FILE_MODE.READ;

            var Request = new ECMPFileOpenRequest();
            Request.FileName = FileName;
            Request.AccessMode = AccessMode;
            Request.RelativeToFileHandle = 0;

            return Request;
        }
        public static ECMPFileOpenRequest CreateFileWriteMessage(String FileName)
        {
            var AccessMode = new FileAccessMode();


            AccessMode.NonBlocking = false;
            AccessMode.Relative = false;
            // A write open uses CREATE mode, which ECMPFileOpenMessageRequest.TimeoutMs maps to
            // the file-create timeout.
            AccessMode.Mode = T_FILE_MODE.CREATE;

            var Request = new ECMPFileOpenRequest();
            Request.FileName = FileName;
            Request.AccessMode = AccessMode;
            Request.RelativeToFileHandle = 0;

            return Request;
        }
        public static ECMPFileOpenRequest CreateFileInfoMessage(String FileName)
        {
            var AccessMode = new FileAccessMode();


            AccessMode.NonBlocking = false;
            AccessMode.Relative = false;
            AccessMode.Mode = T_FILE_MODE.INFO;

            var Request = new ECMPFileOpenRequest();
            Request.FileName = FileName;
            Request.AccessMode = AccessMode;
            Request.RelativeToFileHandle = 0;

            return Request;
        }

        /// <summary>
        /// Get the comms bytes for the open file request.
        /// </summary>
        /// <returns>An array of bytes ready to send over the wire.</returns>
        public byte[] ToBytes()
        {
            var DataToSend = new byte[1024];
            int From = 0;

            // The access mode goes first as one byte produced by FileAccessMode.ToByte.
            DataToSend[From] = AccessMode.ToByte(); From++;
            // The second byte is always written as zero.
            DataToSend[From] = 0; From++;
            // The string writer advances From past the name, so afterwards From equals the total
            // message length.
            ByteManipulators.ToBigEndianBytesSTRING(DataToSend, ref From, FileName);

            // Only the used prefix of the 1024-byte scratch buffer is copied out; if From ends at
            // 9, the message is 9 bytes.
            var MessageBytes = new byte[From];
            for (int i = 0; i < From; i++)
            {
                MessageBytes[i] = DataToSend[i];
            }

            return MessageBytes;
        }
    }

    /// <summary>
    /// Class representing the comms response to a file open request.
    /// </summary>
    public class ECMPFileOpenResponse : ECMPUserResponse
    {
        public ECMPFileOpenRequest Request { get; set; }
        public T_FILE_STATUS Status { get; set; }
        public int FileHandle { get; set; }
        public bool OK
        {
            get
            {
                return (Status == T_FILE_STATUS.OK) || (Status == T_FILE_STATUS.OK_EOF) || (Status == T_FILE_STATUS.OK_MORE_DATA);
            }
        }

        public ECMPFileOpenResponse()
        {
            // A failure default keeps OK false until a reply sets a success status.
            Status = T_FILE_STATUS.FAIL_BLOCKED;
            FileHandle = 0;
        }
    }
}
