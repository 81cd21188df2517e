using System;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// A file read bytes message request
    /// </summary>
    /// <remarks>DO NOT REPLICATE this class through a class library for compatability. Always use the common version.</remarks>
    public class FileReadBytesMessageRequest : ECMPUserRequest, ITargetFileAction
    {
        /// <summary>The name of the file to read</summary>
        public string TargetFileName { get; set; }

        /// <summary>Simple constructor</summary>
        public FileReadBytesMessageRequest()
        {
            // Starts as an empty name so the property is never null.
            this.TargetFileName = "";
        }

        /// <summary>Simple constructor</summary>
        public FileReadBytesMessageRequest(string targetFileName)
        {
            // The name is stored as given, including null.
            this.TargetFileName = targetFileName;
        }
    }

    /// <summary>
    /// Response to a file read bytes command
    /// </summary>
    /// <remarks>DO NOT REPLICATE this class through a class library for compatability. Always use the common version.</remarks>
    public class FileReadBytesMessageResponse : ECMPUserResponse, ITargetFileAction
    {
        /// <summary>The request to which this is a response</summary>
        public FileReadBytesMessageRequest Request { get; set; }

        /// <summary>The name of the file to read</summary>
        public string TargetFileName { get; set; }

        /// <summary>The bytes read from the drive</summary>
        public byte[] Bytes { get; set; }

        /// <summary>The transfer status</summary>
        public T_FILE_STATUS Status { get; set; }

        /// <summary>The time taken to submit and return the response</summary>
        public TimeSpan TimeTaken { get; set; }

        /// <summary>Simple constructor</summary>
        public FileReadBytesMessageResponse(FileReadBytesMessageRequest TheRequest)
        {
            this.Request = TheRequest;
            this.TargetFileName = "";
            this.Status = T_FILE_STATUS.FAIL_CRC;
            // Holds a one-byte placeholder so Bytes is never null before a read succeeds.
            this.Bytes = new byte[1]; // will be properly set if read is successful
        }
    }

}
