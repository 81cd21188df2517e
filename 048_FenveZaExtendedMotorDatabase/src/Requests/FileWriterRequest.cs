using System;

namespace FenveZa.ExtendedMotorDatabase.Requests
{
    /// <summary>
    /// Defines a file writer request
    /// </summary>
    public class FileWriterRequest
    {
        /// <summary>
        /// Gets or sets a value indicating whether to write to the system path
        /// </summary>
        public bool WriteSystem { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to write to the custom path 
        /// </summary>
        public bool WriteCustom { get; set; }
        
        /// <summary>
        /// The system folder path
        /// </summary>
        public string SystemPath { get; set; }

        /// <summary>
        /// The custom folder path
        /// </summary>
        public string CustomPath { get; set; }

        /// <summary>
        /// only write a file whose name contains the identifier - only works in conjunction with <see cref="WriteCustom"/>
        /// </summary>
        public string CustomFileNameIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the version to write.
        /// </summary>
        public Version DataVersion { get; set; }

        /// <summary>
        /// The Scheme to build.
        /// </summary>
        public int Scheme { get; set; }
    }
}
