using System;
using FenveZa.Core;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Files;
using FenveZa.Services.Files.Filestore;
using SR = FenveZa.Virgo.Project.BasicFeatures.Strings.SR;

namespace FenveZa.Virgo.Project.BasicFeatures.Filestores
{
    /// <summary>
    /// A drive's file stores (parameter files, macro files and custom lists): one child item per
    /// store, keyed by the store id, each over a sub-folder of the drive's folder.
    /// </summary>
    internal static class DriveFilestores
    {
        public static void AddTo(IDevice device)
        {
            CTItem driveItem = device as CTItem;

            // Options use their parent drive's stores; a drive without a folder has nowhere to
            // keep files.
            if (!(device is IDrive) || driveItem == null || string.IsNullOrEmpty(driveItem.FilePath))
            {
                return;
            }

            AddFilestore(driveItem, FileStoreIdentifiers.ParameterFileStore, "ParameterFiles", SR.ParameterFiles, ParameterFileExtensions.ParameterFileFilter, ParameterFileExtensions.ParameterFileFilterText);
            AddFilestore(driveItem, FileStoreIdentifiers.MacroFileStore, "MacroFiles", SR.MacroFiles, ParameterFileExtensions.MacroParameterFileFilter, ParameterFileExtensions.MacroParameterFileFilterText);
            AddFilestore(driveItem, FileStoreIdentifiers.DriveCustomListFileStore, "CustomLists", SR.CustomLists, ParameterFileExtensions.CustomListFileFilter, ParameterFileExtensions.CustomListFileFilterText);
        }

        private static void AddFilestore(CTItem driveItem, Guid storeId, string folderName, string title, string fileFilter, string addFilesFilter)
        {
            // Loading a drive that already has the store must not add a second child with the same id.
            if (driveItem.GetChild(storeId) != null)
            {
                return;
            }

            var filestore = (FilestoreService)IoC.GetInstance<IFilestoreService>();
            filestore.RootTitle = title;
            filestore.FileFilter = fileFilter;
            filestore.AddFilesFilter = addFilesFilter;
            // Files saved outside the store are added to it as links.
            filestore.EnableLinks = true;

            driveItem.AddChild(new DriveFilestoreItem(storeId, driveItem, folderName, filestore));
        }
    }
}
