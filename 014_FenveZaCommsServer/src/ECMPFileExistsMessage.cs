using System;
using System.Linq;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Class representing a file exists request to comms.
    /// </summary>
    internal class ECMPFileExistsMessageRequest : ECMPMessageRequestBase
    {
        private FileExistsRequest Request { get; set; }
        public string FileName { get; set; }

        public ECMPFileExistsMessageRequest()
        {
            FileName = System.String.Empty;
        }
        public ECMPFileExistsMessageRequest(FileExistsRequest request)
        {
            Request = request;
            FileName = request.TargetFileName;
        }

        public static ECMPFileExistsMessageRequest CreateFileExistsMessage(string FileName)
        {
            return new ECMPFileExistsMessageRequest()
            {
                FileName = FileName
            };
        }

        internal override byte[] ToBytes()
        {
            // Sized at the name's UTF-8 byte count plus the 2-byte length the string writer puts
            // first; for a 5-character ASCII name the buffer is 7 bytes.
            byte[] Request = new byte[System.Text.Encoding.UTF8.GetByteCount(FileName) + 2];
            int From = 0;


            ByteManipulators.ToBigEndianBytesSTRING(Request, ref From, FileName);

            return Request;
        }

        public override ECMPMessageRequestBase.T_MESSAGE_ID MessageID()
        {
            return T_MESSAGE_ID.REQ_FILE_EXISTS_MESSAGE_ID;
        }
    }

    /// <summary>
    /// Class representing a file exists response from comms.
    /// </summary>
    internal class ECMPFileExistsMessageResponse : ECMPMessageResponseBase
    {
        internal FileExistsResponse Response { get; set; }

        public ECMPFileExistsMessageResponse()
        {
            // Default status is "not found" so an unset response reports the file as absent.
            Response = new FileExistsResponse(T_FILE_STATUS.FAIL_FILE_NOT_FOUND);
        }
        public ECMPFileExistsMessageResponse(T_FILE_STATUS status)
        {
            Response = new FileExistsResponse(status);
        }
        public static ECMPFileExistsMessageResponse CreateFrom(byte[] Frame, int From, int Length)
        {
            // Only the first byte after From is read; it is treated as a signed status code.
            return new ECMPFileExistsMessageResponse((T_FILE_STATUS)(sbyte)Frame[From]);
        }
    }
}
