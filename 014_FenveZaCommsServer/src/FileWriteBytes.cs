namespace FenveZa.CommsServer
{
    /// <summary>
    /// A file write bytes message request
    /// </summary>
    /// <remarks>DO NOT REPLICATE this class through a class library for compatability. Always use the common version.</remarks>
    public class FileWriteBytesMessageRequest : FileWriteRequestBase
    {
        /// <summary>Parameterless constructor.</summary>
        public FileWriteBytesMessageRequest()
        {
        }

        /// <summary>Construct a file write request for a file that has already been read into a byte array.</summary>
        public FileWriteBytesMessageRequest(byte[] data, string targetFileName, FileWriteOptions options = FileWriteOptions.None)
            : base(targetFileName, options)
        {
            // The array is stored as given.
            this.Bytes = data;
        }

        /// <summary>
        /// The bytes to transfer to the target file
        /// </summary>
        public byte[] Bytes { get; set; }
    }

    /// <summary>
    /// Response to a file write bytes command
    /// </summary>
    /// <remarks>DO NOT REPLICATE this class through a class library for compatability. Always use the common version.</remarks>
    public class FileWriteBytesMessageResponse : FileWriteResponseBase<FileWriteBytesMessageRequest>
    {
        /// <summary>Construct response linked to a request</summary>
        public FileWriteBytesMessageResponse(FileWriteBytesMessageRequest request)
        {
            this.Request = request;
            // Stays a failure status unless the transfer replaces it.
            this.Status = T_FILE_STATUS.FAIL_CRC; // properly set from input
        }
    }
}
