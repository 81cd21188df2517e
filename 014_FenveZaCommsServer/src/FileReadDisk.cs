using System;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// A file read to disk message request
    /// </summary>
    /// <remarks>DO NOT REPLICATE this class through a class library for compatability. Always use the common version.</remarks>
    public class FileReadDiskMessageRequest : ECMPUserRequest, ITargetFileAction
    {
        /// <summary>The name of the target file on the target device to read</summary>
        public string TargetFileName { get; set; }

        /// <summary>The name of the disk file in which to contain the transfer</summary>
        public string DiskFileName { get; set; }

        /// <summary>Simple constructor</summary>
        public FileReadDiskMessageRequest()
        {
            // Both names start empty so neither is null.
            this.TargetFileName = "";
            this.DiskFileName = "";
        }

        /// <summary>
        /// Parameterised constructor
        /// </summary>
        /// <param name="targetFileName">The name of the target file on the target device to read</param>
        /// <param name="diskFileName">The name of the disk file in which to contain the transfer</param>
        public FileReadDiskMessageRequest(string targetFileName, string diskFileName)
        {
            // Stored as given. Neither name is checked.
            this.TargetFileName = targetFileName;
            this.DiskFileName = diskFileName;
        }
    }

    /// <summary>
    /// Response to a file read to disk command
    /// </summary>
    /// <remarks>DO NOT REPLICATE this class through a class library for compatability. Always use the common version.</remarks>
    public class FileReadDiskMessageResponse : ECMPUserResponse, ITargetFileAction
    {
        /// <summary>The request to which this is a response</summary>
        public FileReadDiskMessageRequest Request { get; set; }

        /// <summary>The name of the file to be read</summary>
        public string TargetFileName { get; set; }

        /// <summary>The transfer status</summary>
        public T_FILE_STATUS Status { get; set; }

        /// <summary>The time taken to submit and return the response</summary>
        public TimeSpan TimeTaken { get; set; }

        /// <summary>Simple constructor</summary>
        public FileReadDiskMessageResponse(FileReadDiskMessageRequest TheRequest)
        {
            this.Request = TheRequest;
            this.TargetFileName = "";
            // Stays a failure status until the transfer reports success.
            this.Status = T_FILE_STATUS.FAIL_CRC;
        }
    }

}
