using System;
using System.Collections.Generic;

namespace FenveZa.CommsServer
{
	/// <summary>
	/// Describes an entry in the directory
	/// </summary>
	public struct DirectoryEntry
	{
		/// <summary>
		/// Actually the fact it is not a file is the important thing, could be a directory or archive
		/// or label
		/// </summary>
		public DirectoryEntryType Type { get; set; }

		/// <summary>
		/// The filename of the file itself
		/// </summary>
		public string Filename { get; set; }
	}

	/// <summary>
	/// Request to list one directory. DirectoryHash may hold a hash from an earlier listing, or
	/// stay null when none is known.
	/// </summary>
	public class FileListRequest : ECMPUserRequest
	{
		/// <summary>
		/// Constructor for FileListRequest
		/// </summary>
		/// <param name="directory"></param>
		public FileListRequest(string directory)
		    : base()
		{
		    Directory = directory;
		}

	    /// <summary>
        /// The directory to list
        /// </summary>
        public string Directory { get; set; }

	    /// <summary>
	    /// Hash of the directory contents if already known
	    /// </summary>
	    public uint? DirectoryHash { get; set; }
	}

	/// <summary>
	/// Check DirectoryContentUnchanged before reading DirectoryEntries, because the list may be
	/// empty while the directory still has contents.
	/// </summary>
	public class FileListResponse : ECMPUserResponse
	{
        public FileListResponse()
        {
            // Starts as an empty list so callers can enumerate it even when no entries were
            // returned.
            this.DirectoryEntries = new List<DirectoryEntry>();
        }
		#region properties

	    /// <summary>
        /// Get/Set status of response.
        /// </summary>
        public T_FILE_STATUS Status { get; set; }

		/// <summary>
		/// The original request for this response
		/// </summary>
		public FileListRequest Request { get; set; }

        /// <summary>
        /// Return a hash code of the directories contents so that it can be load more quickly on demand.
        /// </summary>
        public UInt32 DirectoryHash { get; set; }

        /// <summary>
        /// Whether the directory has the same contents as the cached directory contents.
        /// If the directory has the same contents, there's no need to provide the DirectoryContent list.
        /// </summary>
        public bool DirectoryContentUnchanged { get; set; }

        /// <summary>
        /// List of all files in the directory
        /// </summary>
        public List<DirectoryEntry> DirectoryEntries { get; set; }

		#endregion
	}
}
