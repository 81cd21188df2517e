using System;
using System.IO;

namespace FenveZa.CommsServer
{
    /// <summary>
    /// A file write file request
    /// </summary>
    /// <remarks>DO NOT REPLICATE this class through a class library for compatibility. Always use the common version.</remarks>
    public class FileWriteDiskMessageRequest : FileWriteRequestBase
    {
        /// <summary>The name of the disk file to transfer to the target file.<para />
        /// See <see cref="IsUserBootApplication"/> to detect .uba and .hwv2uba files.
        /// </summary>
        public string DiskFileName { get; set; }

        /// <summary>Parameterless constructor</summary>
        public FileWriteDiskMessageRequest()
        {
            // Starts empty, so IsUserBootApplication returns false until a file name is set.
            DiskFileName = string.Empty;
        }

        /// <summary>Construct a file write request to Write a file.</summary>
        public FileWriteDiskMessageRequest(string diskFileName, string targetFileName, FileWriteOptions options = FileWriteOptions.None)
            : base(targetFileName, options)
        {
            // No check is made here. Existence is only tested in IsUserBootApplication.
            this.DiskFileName = diskFileName;
        }

        /// <summary>
        /// Determine if this is a request to write a UBA file to the user boot program slot
        /// </summary>
        /// <returns>True if this is a request to write a UBA or HWV2UBA file to the user boot program slot</returns>
        public bool IsUserBootApplication()
        {
            // The target match ignores case and requires a non-empty disk file name.
            if (this.TargetFileName?.Equals("/sys/prog/user", StringComparison.InvariantCultureIgnoreCase) == true &&
                !string.IsNullOrEmpty(DiskFileName))
            {
                // Touches the file system, so the result depends on the file existing when this is
                // called.
                var fileInfo = new FileInfo(DiskFileName);
                if (fileInfo.Exists)
                {
                    // The extension match ignores case, so both ".UBA" and ".uba" qualify.
                    if (fileInfo.Extension.ToLowerInvariant().Equals(".uba") ||
                        fileInfo.Extension.ToLowerInvariant().Equals(".hwv2uba"))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Response to a file write from disk command
    /// </summary>
    /// <remarks>DO NOT REPLICATE this class through a class library for compatability. Always use the common version.</remarks>
    public class FileWriteDiskMessageResponse : FileWriteResponseBase<FileWriteDiskMessageRequest>
    {
        /// <summary>Construct response linked to a request</summary>
        public FileWriteDiskMessageResponse(FileWriteDiskMessageRequest request)
        {
            // The status is left at the base class default.
            this.Request = request;
        }
    }

}
