/*
 * Base types shared by file write requests and responses, each exposing the target file name
 * through ITargetFileAction.
 */
using System;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// Parameters for a file write are stored in the resulting object
    /// </summary>
    public class FileWriteRequestBase : ECMPUserRequest,ITargetFileAction
    {
        internal FileWriteRequestBase()
            : base()
        {
            // The name starts empty rather than null, and Options is left unset.
            TargetFileName = string.Empty;
        }

        internal FileWriteRequestBase(string targetFilename, FileWriteOptions options) : base()
        {
            TargetFileName = targetFilename;
            Options = options;
        }

        public string TargetFileName { get; set; }

        public FileWriteOptions Options { get; set; }
    }

    /// <summary>
    /// Results of a file write
    /// </summary>
    public class FileWriteResponseBase<TRequest> : ECMPUserResponse,ITargetFileAction
    {
        internal FileWriteResponseBase()
            : base()
        {
            TargetFileName = string.Empty;
            // A new response starts as FAIL_CRC, so Status reports a failure until a real result
            // is assigned.
            Status = T_FILE_STATUS.FAIL_CRC;
        }

        /// <summary>
        /// The type parameter lets each kind of write keep its own request type on its response.
        /// </summary>
        public TRequest Request { get; set; }

        public string TargetFileName { get; set; }

        public T_FILE_STATUS Status { get; set; }

        public System.TimeSpan TimeTaken { get; set; }
    } 
}
