/*
 * Defines file-info requests and responses. The request carries a handle and a list of attribute
 * types; the response carries a status and an array of FileAttributeValue. ToBytes writes the
 * handle, a count byte and one byte per attribute. CreateFrom reads a status byte and a count
 * byte, then that many attribute values, each parsed by FileAttributeValue.FromBytes, which
 * advances the shared From offset. FileInfoRequest and FileInfoResponse are the public types, and
 * the message classes hold them as Request and Response.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// A class representing a file info request to comms.
    /// </summary>
    internal class ECMPFileInfoMessageRequest : ECMPMessageRequestBase
    {
        public FileInfoRequest Request { get; set; }
        public int FileHandle { get; set; }

        public ECMPFileInfoMessageRequest()
        {
            Request = new FileInfoRequest();
        }
        public ECMPFileInfoMessageRequest(int fileHandle, FileInfoRequest request)
        {
            FileHandle = fileHandle;
            Request = request;
        }

        internal override byte[] ToBytes()
        {
            // At most ten attributes are sent. With twelve requested, only the first ten go out,
            // the count byte is 10 and the buffer is 13 bytes.
            int AttribCount = Math.Min(this.Request.RequestedAttributes.Count, 10);
            // The 3 covers two bytes of big-endian handle plus the one count byte.
            byte[] Request = new byte[3 + AttribCount];
            int From = 0;


            ByteManipulators.ToBigEndianBytesUINT16(Request, ref From, (UInt16)FileHandle);
            Request[From++] = (byte)AttribCount;
            for (int i = 0; i < AttribCount; i++)
            {
                // Each attribute type is cast to a single byte in list order, matching the count
                // written just before.
                Request[From++] = (byte)this.Request.RequestedAttributes[i];
            }

            return Request;
        }

        /// <summary>
        /// The nested initializer adds to the list created by the constructor rather than replacing
        /// it, so the message ends up with exactly this one attribute.
        /// </summary>
        public static ECMPFileInfoMessageRequest CreateFileInfo(int FileHandle, T_FILE_ATTRIBUTE_TYPE AttribType)
        {
            return new ECMPFileInfoMessageRequest()
            {
                FileHandle = FileHandle,
                Request = { RequestedAttributes = { AttribType } }
            };
        }

        public override ECMPMessageRequestBase.T_MESSAGE_ID MessageID()
        {
            return T_MESSAGE_ID.REQ_FILE_INFO_MESSAGE_ID;
        }
    }

    /// <summary>
    /// Class representing a response from comms to a file info request.
    /// </summary>
    internal class ECMPFileInfoMessageResponse : ECMPMessageResponseBase
    {
        public FileInfoResponse Response { get; set; }
        /// <summary>
        /// Three success statuses count as OK: plain OK, end-of-file and more-data.
        /// </summary>
        public bool OK
        {
            get
            {
                return (Response.Status == T_FILE_STATUS.OK)
                    || (Response.Status == T_FILE_STATUS.OK_EOF)
                    || (Response.Status == T_FILE_STATUS.OK_MORE_DATA);
            }
        }
        /// <summary>
        /// Returns 0 instead of throwing when the array is null, which is the case on a freshly
        /// constructed response before CreateFrom fills it.
        /// </summary>
        public int NumAttrs
        {
            get
            {
                if (Response.FileAttributes == null)
                {
                    return 0;
                }
                else
                {
                    return Response.FileAttributes.Length;
                }
            }
        }

        public ECMPFileInfoMessageResponse()
        {
            // FileInfoResponse(null) sets the status to FAIL_CRC, so an unparsed response is not
            // OK.
            Response = new FileInfoResponse(null);
        }
        public static ECMPFileInfoMessageResponse CreateFrom(byte[] Frame, int From, int Length)
        {
            var Result = new ECMPFileInfoMessageResponse();
            

            Result.Response.Status = (T_FILE_STATUS)(sbyte)Frame[From]; From++;
            // The count is read as an unsigned byte, so it ranges from 0 to 255.
            int AttribCount = Frame[From]; From++;

            Result.Response.FileAttributes = new FileAttributeValue[AttribCount];
            if (AttribCount > 0)
            {
                for (int AttrSeq = 0; AttrSeq < AttribCount; AttrSeq++)
                {
                    // FromBytes takes From by ref, so each attribute starts where the previous one
                    // ended.
                    var Attrib = FileAttributeValue.FromBytes(Frame, ref From);
                    Result.Response.FileAttributes[AttrSeq] = Attrib;
                }
            }
            else if (Result.OK)
            {
                // A success status with zero attributes is rewritten to FAIL_NO_DATA, so callers
                // that check OK see a failure. A failure status with zero attributes is left
                // unchanged.
                Result.Response.Status = T_FILE_STATUS.FAIL_NO_DATA;
            }

            return Result;
        }
    }

    /// <summary>
    /// A class representing a file information request to be sent to comms.
    /// </summary>
    public class FileInfoRequest : ECMPUserRequest, ITargetFileAction
    {
        public String TargetFileName { get; set; }
        /// <summary>
        /// The private setter means only the constructor assigns the list; callers add to it in
        /// place, as CreateFileInfo does.
        /// </summary>
        public List<T_FILE_ATTRIBUTE_TYPE> RequestedAttributes { get; private set; }

        public FileInfoRequest() : base()
        {
            RequestedAttributes = new List<T_FILE_ATTRIBUTE_TYPE>();
        }
        public FileInfoRequest(String filename, T_FILE_ATTRIBUTE_TYPE attr) : this()
        {
            TargetFileName = filename;
            RequestedAttributes.Add(attr);
        }
    }

    /// <summary>
    /// A class representing a response to a <see cref="FileInfoRequest"/> from comms.
    /// </summary>
    public class FileInfoResponse : ECMPUserResponse
    {
        public FileInfoRequest Request { get; set; }
        public T_FILE_STATUS Status { get; set; }
        public FileAttributeValue[] FileAttributes { get; set; }

        public FileInfoResponse(FileInfoRequest TheRequest)
        {
            Request = TheRequest;
            // The default status is FAIL_CRC until a parsed status replaces it.
            Status = T_FILE_STATUS.FAIL_CRC;
        }
    }
}
