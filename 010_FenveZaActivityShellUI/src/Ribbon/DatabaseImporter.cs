/*
 * Imports a user-chosen database patch archive into the shared device support folder and reloads
 * the device database from it. ImportDatabase shows a file dialog and has the nested validator
 * confirm that the archive opens and has entries. It then checks every .xdb and .xml entry for
 * well-formed XML before anything is written. Only when all entries pass are the files extracted,
 * and the extracted count decides whether a reload runs. A reload that ends with no devices causes
 * the just-extracted files to be deleted and the database reloaded again.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;
using QuaneniaSoftware.Windows.Controls;
using FenveZa.ActivityShell.Application.Systems;
using FenveZa.ActivityShell.UI.Strings;
using FenveZa.Core;
using FenveZa.Services.Devices.Database;
using Microsoft.Win32;
using NLog;

namespace FenveZa.ActivityShell.UI.Ribbon
{
    public class DatabaseImporter
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Evaluated once, when the type is initialised, so a later change to
        /// GlobalAppDataFilesPath is not picked up. The same path is used for extraction and for
        /// deleting imported files after a failed reload.
        /// </summary>
        private static string DeviceSupportScanPath { get; } = Path.Combine(SystemInfo.GlobalAppDataFilesPath, "DeviceSupport");

        /// <summary>
        /// Every failure inside the try, including extraction and reload errors, is logged and
        /// shown in the catch below rather than thrown to the caller.
        /// </summary>
        public static async Task ImportDatabase()
        {
            var ofd = new OpenFileDialog
            {
                Title = SR.ImportDatabase_DialogTitle,
                Filter = "Database patch file (*.dpf)|*.dpf",
                Multiselect = false,
                CheckFileExists = true,
            };

            try
            {
                // ShowDialog returns a nullable bool, and cancelling gives false. The method then
                // ends without any message.
                if (ofd.ShowDialog() == true)
                {
                    string dpfFileName = ofd.FileName;
                    if (DatabasePatchValidator.ValidateDpfArchive(dpfFileName))
                    {
                        // The archive is opened a second time here, since the validator disposes
                        // its own copy before returning.
                        using (var archive = System.IO.Compression.ZipFile.OpenRead(dpfFileName))
                        {
                            // Stays 0 if the folder path is empty or any entry fails validation.
                            // Zero leads to the failure warning further down, so no reload is
                            // attempted.
                            var numberOfFilesCopied = 0;

                            if (String.IsNullOrEmpty(SystemInfo.GlobalAppDataFilesPath) == false)
                            {
                                Directory.CreateDirectory(DeviceSupportScanPath);

                                // Valid file type?
                                var fileTypesOk = true;
                                // The scan stops at the first bad entry, and ValidatePatchFile has
                                // already shown its own message. No file is written unless every
                                // entry passes.
                                foreach (var entry in archive.Entries)
                                {
                                    if (DatabasePatchValidator.ValidatePatchFile(entry) == false)
                                    {
                                        fileTypesOk = false;
                                        break;
                                    }
                                }

                                if (fileTypesOk)
                                {
                                    foreach (var entry in archive.Entries)
                                    {
                                        // Directory entries have an empty Name and are skipped.
                                        // Name drops the folder part, so "a/dev.xdb" and
                                        // "b/dev.xdb" both go to DeviceSupport/dev.xdb, and the
                                        // later entry overwrites the earlier one.
                                        if (String.IsNullOrEmpty(entry.Name) == false)
                                        {
                                            string destinationFileName = Path.Combine(DeviceSupportScanPath, entry.Name);

                                            entry.ExtractToFile(destinationFileName, true);
                                            // Counts every extracted entry, including ones with
                                            // extensions the validator does not parse.
                                            numberOfFilesCopied++;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The count is still 0 after this branch, so the failure warning
                                // below is shown as well.
                                ThemedMessageBox.Show(
                                    SR.Empty_GlobalAppDataFilePath_Warning,
                                    SR.MessageBox_Error,
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Error);
                                Logger.Error(SR.Empty_GlobalAppDataFilePath_Warning);
                            }

                            if (numberOfFilesCopied > 0)
                            {
                                // If no instance is returned, the method ends with the files
                                // extracted and no message shown.
                                var devicesDatabase = IoC.GetInstance<IDeviceDatabase>();

                                if (devicesDatabase != null)
                                {
                                    // This count is used only in the log, for comparison with the
                                    // count after the reload.
                                    var preReloadDeviceCount = devicesDatabase.Devices.Count();
                                    Logger.Info($"Before database reload, device count = {preReloadDeviceCount}");
                                    await devicesDatabase.ReloadAsync();

                                    // On this path the extracted files stay in the folder.
                                    if (!devicesDatabase.IsLoaded)
                                    {
                                        ThemedMessageBox.Show(
                                            SR.ImportDatabase_DatabaseReloadUnsuccessful,
                                            SR.MessageBox_Error,
                                            MessageBoxButton.OK,
                                            MessageBoxImage.Error);
                                    }
                                    else
                                    {
                                        var deviceCountPostReload = devicesDatabase.Devices.Count();
                                        Logger.Info($"After database reload, device count = {deviceCountPostReload}");

                                        // A reload that leaves the database loaded but with zero
                                        // devices counts as a failed import.
                                        if (deviceCountPostReload == 0)
                                        {
                                            // the database reload was unsuccessful, mor than likely due to invalid .xdb files supplied imported from the DPF archive. 
                                            // Delete the imported device support files to stop the database becoming corrupted, so we can switch back to it hopefully.
                                            if (Directory.Exists(DeviceSupportScanPath))
                                            {
                                                // Removes only the files just extracted, so device
                                                // support files placed there earlier under other
                                                // names stay. The second reload then runs without
                                                // the imported files.
                                                foreach (var extractedEntry in archive.Entries)
                                                {
                                                    if (String.IsNullOrEmpty(extractedEntry.Name) == false)
                                                    {
                                                        // Uses the same flattened name as extraction. A file
                                                        // that was already there under that name was
                                                        // overwritten when the archive was extracted, so it
                                                        // is removed as well.
                                                        File.Delete(Path.Combine(DeviceSupportScanPath, extractedEntry.Name));
                                                    }
                                                }
                                                ThemedMessageBox.Show(
                                                    SR.ImportDatabase_DatabaseReloadUnsuccessful,
                                                    SR.MessageBox_Error,
                                                    MessageBoxButton.OK,
                                                    MessageBoxImage.Error);
                                                // The result of this second reload is not checked,
                                                // and the user has already been shown the error.
                                                await devicesDatabase.ReloadAsync();
                                            }
                                        }
                                        else
                                        {
                                            ThemedMessageBox.Show(
                                            SR.ImportDatabase_Result_Success,
                                            SR.MessageBox_Information,
                                            MessageBoxButton.OK,
                                            MessageBoxImage.Information);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                ThemedMessageBox.Show(
                                    string.Format(SR.ImportDatabase_Result_Fail, ofd.FileName),
                                    SR.MessageBox_Warning,
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Warning);
                            }
                        }
                    }
                }
            }
            catch (Exception x)
            {
                // FileName is empty if the exception came before a file was chosen, so a generic
                // description is used in the message instead.
                var dpfFileName = String.IsNullOrEmpty(ofd.FileName) ? "database patch file" : ofd.FileName; 
                var message = string.Format(SR.ImportDatabase_Exception, dpfFileName);

                Logger.Error(x, message);

                ThemedMessageBox.Show(
                    message,
                    SR.MessageBox_Error,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// On most failures these checks show their own message box before returning false, so the
        /// caller adds none.
        /// </summary>
        private static class DatabasePatchValidator
        {
            internal static bool ValidateDpfArchive(string dpfFileName)
            {
                // The name is checked again at this point, separately from the dialog's own
                // existence check.
                if (String.IsNullOrEmpty(dpfFileName) || File.Exists(dpfFileName) == false)
                {
                    ThemedMessageBox.Show(
                        SR.ImportDatabase_Error_Finding_Dpf_Name + dpfFileName,
                        SR.MessageBox_Error,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    return false;
                }

                try
                {
                    using (var archive = System.IO.Compression.ZipFile.OpenRead(dpfFileName))
                    {
                        // An archive with no entries returns false without any message, so the
                        // import ends silently. A file that is not a valid zip throws and lands in
                        // the catch below.
                        return archive.Entries.Any(); 
                    }
                }
                catch (Exception ex)
                {
                    var message = SR.ImportDatabase_DpfFile_ValidationError;
                    DatabaseImporter.Logger.Error(ex, message);
                    ThemedMessageBox.Show(
                        message,
                        SR.MessageBox_Error,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    return false;
                }
            }

            /// <summary>
            /// Returns true for any entry it does not examine, so only XML-type entries can fail.
            /// </summary>
            internal static bool ValidatePatchFile(System.IO.Compression.ZipArchiveEntry file)
            {
                if (String.IsNullOrEmpty(file.Name))
                {
                    return true; //skip directory entries
                }

                var ext = Path.GetExtension(file.Name);
                // The comparison is case-sensitive, so ".XDB" or ".Xml" entries are accepted
                // without being parsed.
                if (ext == ".xdb" || ext == ".xml")
                {
                    try
                    {
                        using (var stream = file.Open())
                        {
                            using (var reader = XmlReader.Create(stream))
                            {
                                // Reading to the end parses the whole document, and XmlReader
                                // throws on malformed markup. Reaching the return therefore means
                                // the entry is well-formed XML, though its content is not checked.
                                // The bare catch also covers failures while opening the entry
                                // stream.
                                while (reader.Read()) {}
                                return true;
                            }
                        }
                    }
                    catch
                    {
                        ThemedMessageBox.Show(
                            string.Format(SR.ImportDatabase_PatchFile_ValidationError, file.Name),
                            SR.MessageBox_Error,
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);
                        return false;
                    }
                }

                return true;
            }
        }
    }
}
