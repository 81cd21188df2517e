namespace FenveZa.CommsServer
{
    /// <summary>
    /// An enum used to denote the different types of directory entry.
    /// </summary>
    public enum DirectoryEntryType
    {
        File = 0,
        /// <summary>
        /// Takes the value 1 implicitly, so adding a member before it would renumber it.
        /// </summary>
        Directory
    }
}
