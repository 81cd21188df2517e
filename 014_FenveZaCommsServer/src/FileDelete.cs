namespace FenveZa.CommsServer
{
    /// <summary>
    /// A file delete message request
    /// </summary>
    /// <remarks>DO NOT REPLICATE this class through a class library for compatability. Always use the common version.</remarks>
    public class FileDeleteMessageRequest : ECMPUserRequest
    {
        /// <summary>The name of the file to delete</summary>
        public string TargetFileName { get; set; }

        /// <summary>Simple constructor</summary>
        public FileDeleteMessageRequest()
        {
            // Starts as an empty name so the property is never null.
            this.TargetFileName = "";
        }
    }

    /// <summary>
    /// Response to a file delete command
    /// </summary>
    /// <remarks>DO NOT REPLICATE this class through a class library for compatability. Always use the common version.</remarks>
    public class FileDeleteMessageResponse : ECMPUserResponse
    {
        /// <summary>The request to which this is a response</summary>
        public FileDeleteMessageRequest Request { get; set; }

        /// <summary>The name of the file to erase</summary>
        public string TargetFileName { get; set; }

        /// <summary>The response status</summary>
        public T_FILE_STATUS Status { get; set; }

        /// <summary>Simple constructor</summary>
        public FileDeleteMessageResponse(FileDeleteMessageRequest TheRequest)
        {
            this.Request = TheRequest;
            this.TargetFileName = "";
            // Starts as a failure status until the transfer sets the real one.
            this.Status = T_FILE_STATUS.FAIL_CRC; // properly set from input
        }
    }

}
