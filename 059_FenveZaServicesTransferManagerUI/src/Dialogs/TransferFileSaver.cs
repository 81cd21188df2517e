/*
 * MEF-exported helper for saving transferred files. It asks the user for a save path with a dialog
 * preset by transfer type, turns arbitrary names into valid file names, and registers saved files
 * with a device's filestore, expanding the filestore's visual node.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using FenveZa.ActivityShell.UI.VisualStructure;
using System.ComponentModel.Composition;
using FenveZa.Files;
using FenveZa.Devices;
using FenveZa.Services.TransferManager.UI.Strings;
using FenveZa.Transfers;
using Microsoft.Win32;
using FenveZa.Core.Data;
using FenveZa.Services.Files;
using FenveZa.Services.Files.Filestore;

namespace FenveZa.Services.TransferManager.UI.Dialogs
{
    [Export(typeof(ITransferFileSaver))]
    public class TransferFileSaver : ITransferFileSaver
    {
        #region Transfer file paths
        
        /// <summary>
        /// Get a file path to save to from the user
        /// </summary>
        /// <param name="type"></param>
        /// <param name="defaultFilename"></param>
        /// <param name="initialdirectory"></param>
        /// <param name="customplaces"></param>
        /// <returns></returns>
        public string GetUserSelectedSavePath(TransferType type, string defaultFilename, string initialdirectory = "", string[] customplaces = null)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Title = SR.SelectFileToSaveTitle
            };

            // Only the parameter and user program types get a default extension and filter; other
            // types, such as the boot application type used for option uploads, leave both unset.
            switch (type)
            {
                case TransferType.Parameters:
                    {
                        saveFileDialog.DefaultExt = ParameterFileExtensions.ParameterFile;
                        saveFileDialog.Filter = ParameterFileExtensions.ParameterFileFilterText;
                    }
                    break;
                case TransferType.UserProgram:
                    {
                        saveFileDialog.DefaultExt = ApplicationFileExtensions.UserProgram;
                        saveFileDialog.Filter = ApplicationFileExtensions.AllUserProgramFilterEnglish;
                    }
                    break;
            }
            
            // The suggested name is applied for every type, so the dialog opens with it already
            // entered.
            saveFileDialog.FileName = defaultFilename;

            if (!string.IsNullOrEmpty(initialdirectory))
            {
                saveFileDialog.InitialDirectory = initialdirectory;
            }

            if (customplaces != null)
            {
                foreach (string place in customplaces)
                {
                    saveFileDialog.CustomPlaces.Add(new FileDialogCustomPlace(place));
                }
            }

            // A cancelled dialog yields an empty string, which callers treat as no choice.
            if (saveFileDialog.ShowDialog() == true)
            {
                return saveFileDialog.FileName;
            }

            return string.Empty;
        }

        public string SanitizeFileName(string name)
        {
            // Remove invalid file name and path characters
            string invalids = Regex.Escape(new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars()));
            // Each run of invalid file-name or path characters becomes a single underscore, so
            // a<>b gives a_b; the characters are regex-escaped so they stay literal inside the
            // character class.
            return Regex.Replace(name, String.Format("[{0}]+", invalids), "_");
        }

        public void TryAddFileToFilestore(Guid filestoreId, IDevice drv, string filepath)
        {
            // Nothing happens when the device is not a CTItem, has no filestore child with this
            // id, or that child has no filestore.
            var filestoreProv = (drv as CTItem)?.GetChild<IFilestoreServiceProvider>(filestoreId);

            if (filestoreProv?.Filestore != null)
            {
                // Add the file
                if (!filestoreProv.Filestore.IsLocationInStore(filepath))
                {
                    // The file is added only when its path is not already in the store, so
                    // repeated saves of the same file do not add it twice.
                    filestoreProv.Filestore.AddFile(string.Empty, filepath, true);
                }

                // Refresh the filestore
                if (!filestoreProv.Filestore.IsMonitoring)
                {
                    filestoreProv.Filestore.Refresh();
                }

                // Make sure the users can see the files by expanding the node
                IVisualStructureProvider visualProvider = filestoreProv as IVisualStructureProvider;
                if (visualProvider != null)
                {
                    visualProvider.VisualStructures.IsExpanded = true;
                }
            }
        }

        #endregion
    }
}
