using System;
using System.Xml.Serialization;

namespace FenveZa.ActivityShell.Application.Files
{
    /// <summary>
    /// Item in the recently used files list.
    /// </summary>
    public class RecentFile
    {
        /// <summary>
        /// Creates an instance of recently used file.
        /// </summary>
        public RecentFile()
        {

        }

        /// <summary>
        /// new Uri(path) throws for a null or relative path, so path must be absolute, such as a
        /// full file path.
        /// </summary>
        public RecentFile(string path)
        {
            this.Location = new Uri(path);
        }

        /// <summary>
        /// Chains to the path constructor, so Location is set before Name and the same Uri rules
        /// apply.
        /// </summary>
        public RecentFile(string path, string name) : this(path)
        {
            this.Name = name;
        }

        /// <summary>
        /// Chains through both shorter constructors, so Location and Name are set before the
        /// timestamp.
        /// </summary>
        public RecentFile(string path, string name, DateTime lastOpenedDateTime) : this(path, name)
        {
            LastOpenedDateTime = lastOpenedDateTime;
        }

        /// <summary>
        /// Gets or sets file name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets expanded file description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets image uri associated with file.
        /// </summary>
        public Uri ImageUri { get; set; }

        /// <summary>
        /// Gets or sets date and time of last successful file open.
        /// </summary>
        public DateTime LastOpenedDateTime { get; set; }

        /// <summary>
        /// Gets or sets file location.
        /// </summary>
        public Uri Location { get; set; }

        public string ActivityId { get; set; }
    }
}
