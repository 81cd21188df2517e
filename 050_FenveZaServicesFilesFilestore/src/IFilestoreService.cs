namespace FenveZa.Services.Files.Filestore
{
    using Core.Data;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A folder on disk shown as a tree of file and folder items under a drive node.
    /// </summary>
    public interface IFilestoreService
    {
        event EventHandler ContentChanged;

        Guid StoreIdentifier { get; }

        string Path { get; }

        bool IsMonitoring { get; set; }

        CTItem StructureRoot { get; }

        void Initialise(Guid storeidentifier, string path, CTItem parent);

        void MovePath(string newpath);

        string[] GetFiles();

        void Refresh();

        bool IsLocationInStore(string location);

        void AddFile(string folderpath, string filepath, bool linkedfile = false);

        void AddFiles(string folderpath, IEnumerable<string> filepaths, bool linkedfile = false);
    }
}
