namespace FenveZa.CommsServer
{
    /// <summary> Object to define a file system mount point </summary>
    public struct FileSystemSpaceInfo
    {
        /// <summary> The mount point of the file system, e.g. /sysa/ </summary>
        public string MountPoint;

        /// <summary> Total size of the file system, after formatting, in bytes </summary>
        public uint TotalSize;

        /// <summary>
        /// Free space on the file system, in bytes. Smaller than the total size due to file system overheads, e.g. admin sectors, headers, etc
        /// </summary>
        public uint FreeSize;
    }
}
