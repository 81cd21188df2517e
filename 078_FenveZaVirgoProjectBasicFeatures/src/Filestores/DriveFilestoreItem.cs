using System;
using System.IO;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Core.Data;
using FenveZa.Services.Files.Filestore;

namespace FenveZa.Virgo.Project.BasicFeatures.Filestores
{
    /// <summary>
    /// Child of a drive that owns one of its file stores; its ObjectGuid is the store id, so
    /// callers find it with GetChild&lt;IFilestoreServiceProvider&gt;(storeId). The store's folder
    /// is a sub-folder of the drive's folder and follows it when the drive folder moves.
    /// </summary>
    internal class DriveFilestoreItem : CTItem, IFilestoreServiceProvider, IVisualStructureProvider
    {
        private readonly string _folderName;

        public DriveFilestoreItem(Guid storeId, CTItem drive, string folderName, IFilestoreService filestore)
        {
            ObjectGuid = storeId;
            _folderName = folderName;
            Filestore = filestore;

            Filestore.Initialise(storeId, Path.Combine(drive.FilePath, folderName), this);

            // Build the tree now: AddFile, Refresh and MovePath work on it, and callers may use
            // them before the project tree first shows the drive.
            _ = Filestore.StructureRoot;

            drive.FilePathChanged += OnDrivePathChanged;
        }

        public IFilestoreService Filestore { get; private set; }

        public VisualStructure VisualStructures
        {
            get { return (Filestore as IVisualStructureProvider)?.VisualStructures; }
        }

        private void OnDrivePathChanged(object sender, FilePathChangedEventArgs e)
        {
            // The drive folder was renamed or moved, with the store folder inside it.
            if (!string.IsNullOrEmpty(e.NewPath))
            {
                Filestore.MovePath(Path.Combine(e.NewPath, _folderName));
            }
        }
    }
}
