/*
 * Wraps the Windows open and save dialogs for parameter files. Open asks Select for a path, loads
 * it into a new ParameterFile and returns it, or returns null when the dialog is cancelled or
 * loading gives any status other than Ok. The first SaveAs only returns a chosen path, while the
 * second saves the given file to the chosen path.
 */
using FenveZa.Files;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using FenveZa.Parameters.Strings;

namespace FenveZa.Parameters
{
    /// <summary>
    /// A group of helper methods for dealing with the file pickers.
    /// </summary>
    public static class ParameterFilePicker
    {
        public enum ParameterFileFilter
        {
            All,
            Full,
            Macro
        }
        public static IParameterFile Open(string initialDirectory = null, string filter = null)
        {
            var path = Select(initialDirectory, filter);
            if (path is null)
            {
                return null;
            }
            // A bare instance is used because Load reports failures as a status rather than
            // throwing, unlike ParameterFile.LoadFile.
            ParameterFile file = new ParameterFile();
            if(file.Load(path) != ParameterFileStatus.Ok)
            {
                MessageBox.Show(SR.InvalidParameterFile);
                return null;
            }
            return file;
        }

        public static string Select(string initialDirectory = null, string filter = null)
        {
            var fileDialog = new OpenFileDialog();

            if (!string.IsNullOrEmpty(initialDirectory))
            {
                fileDialog.InitialDirectory = initialDirectory;
            }

            // A null or empty filter falls back to the shared filter for all parameter file kinds.
            fileDialog.Filter = string.IsNullOrEmpty(filter) ? ParameterFileExtensions.AllParameterFilesFilterText2 : filter;
            // ShowDialog returns a nullable bool, so both false and null count as a cancel.
            if (fileDialog.ShowDialog() != true)
                return null;

            return fileDialog.FileName;
        }

        public static string SaveAs(string path = null, string filter = null)
        {
            var fileDialog = new SaveFileDialog();

            if (!string.IsNullOrEmpty(path))
            {
                fileDialog.FileName = path;
            }
            
            fileDialog.Filter = string.IsNullOrEmpty(filter) ? ParameterFileExtensions.AllParameterFilesFilterText2 : filter;
            if (fileDialog.ShowDialog() != true)
            {
                return null;
            }

            return fileDialog.FileName;
        }

        public static ParameterFileStatus SaveAs(IParameterFile pf, string path = null)
        {
            var fileDialog = new SaveFileDialog();

            // Filter.
            fileDialog.Filter = pf.FileType == ParameterFileType.Module ? ParameterFileExtensions.MacroParameterFileFilterText : ParameterFileExtensions.ParameterFileFilterText;

            if (!string.IsNullOrEmpty(pf.FullPath))
            {
                FileInfo fi = new FileInfo(pf.FullPath);
                fileDialog.FileName = fi.Name;
                fileDialog.InitialDirectory = Directory.Exists(pf.FullPath) ? fi.DirectoryName : path;
            }
            else
            {
                fileDialog.InitialDirectory = path;
            }


            if (fileDialog.ShowDialog() == true)
            {
                // The returned status comes straight from the file's own SaveAs, so a failed write
                // is reported rather than thrown.
                return pf.SaveAs(fileDialog.FileName);
            }

            // Cancelled lets callers tell a dismissed dialog apart from a failed save.
            return ParameterFileStatus.Cancelled;
        }
    }
}
