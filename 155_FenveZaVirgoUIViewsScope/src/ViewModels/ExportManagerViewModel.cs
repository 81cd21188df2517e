/*
 * Lets the user save the scope data held by the main view model to disk, or copy it to the
 * clipboard as CSV, through two commands built on first use. Both commands are enabled only when
 * data exists and its status is DataExtracted. Saving asks for a target file, picks binary or CSV
 * format from its extension, and deletes any existing file first; if that delete fails, a second
 * file picker offers another name. Both actions read ScopeFileData from the shared main view model
 * each time, so they always act on the data loaded last. Initialise must run first, or the save
 * dialog has no start folder.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Virgo.UI.Views.Scope.Common;
using FenveZa.Virgo.UI.Views.Scope.Strings;
using FenveZa.Virgo.UI.Views.Scope.Views;
using Microsoft.Win32;

namespace FenveZa.Virgo.UI.Views.Scope.ViewModels
{
    public class ExportManagerViewModel : ViewModelBase
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly MainViewModel _mainViewModel;
        /// <summary>
        /// Empty until Initialise copies the main view model's start folder into it; it becomes the
        /// save dialog's initial directory.
        /// </summary>
        private string _initialUserPath = string.Empty;

        private ICommand _exportToCsvCommand;

        public ExportManagerViewModel(MainViewModel mainViewModel)
        {
            _mainViewModel = mainViewModel;
        }

        public ICommand ExportToCsvCommand
        {
            get
            {
                // Built once on first read and then reused, so every binding sees the same command
                // instance.
                return _exportToCsvCommand ??
                       (_exportToCsvCommand = new DelegateCommand(ExportToCsv, CanExportToCsv));
            }
        }

        private ICommand _copyDataToClipboardCommand;
        public ICommand CopyDataToClipboardCommand
        {
            get
            {
                return _copyDataToClipboardCommand ?? (_copyDataToClipboardCommand = 
                    new DelegateCommand(CopyDataToClipboard, CanCopyDataToClipboard));
            }
        }

        /// <summary>
        /// Reads the path from the argument, not from the view model passed to the constructor.
        /// </summary>
        public void Initialise(MainViewModel mainViewModel)
        {
            _initialUserPath = mainViewModel.InitialUserPath;
        }

        /// <summary>
        /// Checks only for null data, while CanExportToCsv also demands DataExtracted status, so a
        /// direct call can reach the export with data in another state.
        /// </summary>
        public void ExportToCsv()
        {
            // Do we have some DATA from which to create a CSV ?
            if (_mainViewModel.ScopeFileData == null)
            {
                MessageDialog.Error(SR.ExportToDisk_NoData, SR.ExportToDiskText);
                return;
            }
            
            var saveFileDialog = new SaveFileDialog
            {
                FileName = string.Empty,
                DefaultExt = "*.dat",
                Filter = SR.SaveAs_Filter,
                InitialDirectory = _initialUserPath,
                AddExtension = true
            };

            // ShowDialog returns a nullable bool, and only a confirmed dialog continues. The
            // extension test below is ordinal and case-sensitive, so "a.dat" is written as binary,
            // while "a.DAT" or "a.csv" is written as CSV.
            if (saveFileDialog.ShowDialog().Value)
            {
                // Determine the data type from the extension.
                // If .dat then binary format, otherwise CSV data.
                var fileExportType = string.CompareOrdinal(".dat", Path.GetExtension(saveFileDialog.FileName)) == 0
                    ? FileExportType.BinaryFile
                    : FileExportType.CSVFile;

                var newFileName = saveFileDialog.FileName;
                try
                {
                    // Deleting a file that does not exist does not throw, so the catch runs only
                    // when an existing file cannot be removed, for example because it is locked or
                    // read-only.
                    File.Delete(newFileName);
                }
                catch (Exception)
                {
                    var dialog = new SelectFilenameView(newFileName)
                    {
                        WindowTitle = SR.Warning,
                        Message = SR.ExportToDisk_CantOverwrite
                    };
                    var dialogResult = dialog.ShowDialog();

                    // Use the new filename selected by the user
                    if (dialogResult.HasValue && dialogResult.Value)
                    {
                        newFileName = dialog.FullPathFilename;
                    }
                    else
                    {
                        return;    // File name cannot be selected - we cannot continue.
                    }
                }

                string message;

                // The return value reports success, and message is filled on failure, which is
                // then shown to the user in an info dialog.
                if (_mainViewModel.ScopeFileData.ExportDataToDisk(newFileName, out message,
                    fileExportType))
                {
                    MessageDialog.Info(SR.ExportToDisk_OK, SR.ExportToDiskText);
                }
                else
                {
                    MessageDialog.Info(message, SR.ExportToDiskText);
                }
            }
        }

        public bool CanExportToCsv()
        {
            // Only if there is valid data available!
            return _mainViewModel.ScopeFileData != null &&
                   _mainViewModel.ScopeFileData.Status == LoggerFileDataStatus.DataExtracted;
        }

        private bool CanCopyDataToClipboard()
        {
            // Only if there is valid data available!
            return _mainViewModel.ScopeFileData != null &&
                   _mainViewModel.ScopeFileData.Status == LoggerFileDataStatus.DataExtracted;
        }

        private void CopyDataToClipboard()
        {
            try
            {
                // First make sure that the ScopeFileData has valid data,... otherwise,...showdialog,...and return.
                if (_mainViewModel.ScopeFileData == null)
                {
                    MessageDialog.Error(SR.ExportToDisk_NoData, SR.ExportToDiskText);
                    return;
                }

                string errorMessage;
                string csvContent;
                // Retrieve the CSV data, and if error, log it and return.
                if (!_mainViewModel.ScopeFileData.CreateCsvFormat(out csvContent, out errorMessage))
                {
                    // A failure to build the CSV is only logged; the user sees no dialog.
                    Logger.Error(SR.ErrorMessage_CreateCSVFormat, errorMessage);
                    return;
                }

                // Put the CSV content in clipboard.
                var dataObject = new DataObject();
                dataObject.SetData(DataFormats.CommaSeparatedValue, csvContent);
                // Passing true asks the clipboard to keep the data after the application exits.
                Clipboard.SetDataObject(dataObject, true);
            }
            catch (Exception ex)
            {
                Logger.Error(SR.ErrorMessage_CopyDataToClipboardCommandExecution, ex.ToString());
            }
        }
    }
}
