using System.IO;

using Microsoft.Win32;
using System.Windows;

using FenveZa.Devices;
using FenveZa.Files;
using Strings = FenveZa.Parameters.ParameterFile.Strings;

namespace FenveZa.Parameters.ParameterFile
{
    /// <summary>
    /// Dialog controller for the selection of Parameter files.
    /// </summary>
    public static class ParameterFilePicker
    {
        /// <summary>
        /// Selects the specified parameter file filter categories
        /// </summary>
        public enum ParameterFileFilter
        {
            /// <summary>
            /// Allow all xpf and xwmf files
            /// </summary>
            All = 0,
            /// <summary>
            /// Allow only full parameter files
            /// </summary>
            Full = 1,
            /// <summary>
            /// Allow only user macro files
            /// </summary>
            Macro = 2,
        }

        #region Open distinct
        /// <summary>
        /// Prompts the user to select a parameter file and loads it. Returns null if cancelled or
        /// if the file could not be loaded.
        /// </summary>
        /// <returns></returns>
        public static IParameterFile Open(string initialDirectory = null, string filter = null)
        {
            var fileName = Select(initialDirectory, filter);
            if (fileName == null)
            {
                return null;
            }
            var pf = new ParameterFile();
            var status = pf.Load(fileName);
            if (status != ParameterFileStatus.Success)
            {
                // Every load failure, including a missing file, shows the same message and returns
                // null.
                MessageBox.Show(Strings.SR.InvalidParameterFile);
                return null;
            }
            return (IParameterFile)pf;
        }

        /// <summary>
        /// Prompts the user to select a filename with the specified filter
        /// </summary>
        /// <param name="initialDirectory"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static string Select(string initialDirectory = null, string filter = null)
        {
            var dlg = new OpenFileDialog();
            if (!string.IsNullOrEmpty(initialDirectory))
            {
                dlg.InitialDirectory = initialDirectory;
            }
            // An empty or null filter falls back to the combined parameter file filter.
            dlg.Filter = (string.IsNullOrEmpty(filter) ? ParameterFileExtensions.AllParameterFilesFilterText2 : filter);

            // ShowDialog returns bool?, so a closed or cancelled dialog (false or null) both
            // return null.
            if (dlg.ShowDialog() != true)
            {
                return null;
            }
            return dlg.FileName;
        }

        /// <summary>
        /// Allows saving where there is no relationship to any file that exists - i.e. allows create.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static string SaveAs(string path = null, string filter = null)
        {
            var dlg = new SaveFileDialog();
            if (!string.IsNullOrEmpty(path))
            {
                // The path goes into FileName, not InitialDirectory, so the dialog can open with
                // the folder and name preset.
                dlg.FileName = path;
            }
            dlg.Filter = (string.IsNullOrEmpty(filter) ? ParameterFileExtensions.AllParameterFilesFilterText2 : filter);

            if (dlg.ShowDialog() != true)
            {
                return null;
            }
            return dlg.FileName;
        }

        /// <summary>
        /// Uses saveFileDialog
        /// </summary>
        /// <returns></returns>
        public static ParameterFileStatus SaveAs(IParameterFile pf, string path = null)
        {
            // ensure we filter appropriately on whether we are currently saving a full file or a macro
            var saveFileDialog = new SaveFileDialog
                {
                    Filter = (pf.FileType == Parameters.ParameterFileType.UserMacro) ?
                                ParameterFileExtensions.MacroParameterFileFilterText : ParameterFileExtensions.ParameterFileFilterText
                };
            // The file type picks the filter, so a user macro is offered only macro extensions.
            if (!string.IsNullOrEmpty(pf.FullPath))
            {
                // get the filename from the current path if available
                var info = new FileInfo(pf.FullPath);
                saveFileDialog.FileName = info.Name;
                // we must clear the directory if it doesn't exist
                saveFileDialog.InitialDirectory = (Directory.Exists(info.DirectoryName)) ? info.DirectoryName : path;
            }
            else
            {
                saveFileDialog.InitialDirectory = path;
            }
            if (saveFileDialog.ShowDialog() == true)
            {
                // The status of the save is passed back as is; a cancelled dialog returns
                // Cancelled and saves nothing.
                return pf.SaveAs(saveFileDialog.FileName);
            }
            return ParameterFileStatus.Cancelled;
        }
        #endregion Open distinct
    }
}
