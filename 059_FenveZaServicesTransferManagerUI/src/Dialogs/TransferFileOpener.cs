/*
 * MEF-exported service that shows an open-file dialog configured for a transfer type and returns
 * the chosen path. Each public overload funnels into GetUserSelectedFileImp. That method first
 * applies the type's title, default extension and filter, then the optional initial directory and
 * custom places, and finally any explicit extension and filter, which override the type presets.
 * An empty string means there is no usable file: the dialog was cancelled, the file is missing, or
 * showing the dialog failed.
 */
using System;
using System.IO;
using System.Windows;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Application.Services.Messages;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Core.Data;
using FenveZa.Files;
using FenveZa.Services.Files.Filestore;
using FenveZa.Services.TransferManager.UI.Strings;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Transfers;
using Microsoft.Win32;

namespace FenveZa.Services.TransferManager.UI.Dialogs
{
    [Export(typeof(ITransferFileOpener))]
    public class TransferFileOpener : ITransferFileOpener
    {
        #region Transfer file paths

        /// <summary>
        /// Get a file for transmission from the user
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public string GetUserSelectedFile(TransferType type)
        {
            // Routes to the overload taking an initial directory, with no directory and no custom
            // places.
            return GetUserSelectedFile(type, string.Empty);
        }

        /// <summary>
        /// Get a file path for transmission from the user
        /// </summary>
        /// <param name="type"></param>
        /// <param name="defaultExtension"></param>
        /// <param name="fileFilter"></param>
        /// <returns></returns>
        public string GetUserSelectedFile(TransferType type, string defaultExtension, string fileFilter)
        {
            // Passes no initial directory or custom places; the given extension and filter replace
            // the presets for the type.
            return GetUserSelectedFileImp(type, string.Empty, null, defaultExtension, fileFilter);
        }

        /// <summary>
        /// Get a file for transmission from the user
        /// </summary>
        /// <param name="type"></param>
        /// <param name="initalDirectory"></param>
        /// <param name="customplaces"></param>
        /// <returns></returns>
        public string GetUserSelectedFile(TransferType type, string initalDirectory, string[] customplaces = null)
        {
            return GetUserSelectedFileImp(type, initalDirectory, customplaces);
        }
        
        private string GetUserSelectedFileImp( TransferType type, string initalDirectory, string[] customPlaces,  string defaultExtension = null, string fileFilter = null)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            // Transfer types without a case here leave the title, default extension and filter
            // unset unless the caller passes an extension or filter.
            switch (type)
            {
                case TransferType.Parameters:
                    {
                        openFileDialog.Title = SR.GetSelectedFileTitle;
                        // Parameter files accept three pattern sets joined with semicolons into
                        // one filter entry, and the same joined list is also set as DefaultExt.
                        openFileDialog.DefaultExt = ParameterFileExtensions.ParameterFileFilter + ";" + ParameterFileExtensions.MacroParameterFileFilter + ";" + ParameterFileExtensions.LegacyParameterFilesFilter;
                        openFileDialog.Filter = "Parameter Files |" + ParameterFileExtensions.ParameterFileFilter + ";" + ParameterFileExtensions.MacroParameterFileFilter + ";" + ParameterFileExtensions.LegacyParameterFilesFilter;

                    }
                    break;
                case TransferType.UserProgram:
                    {
                        openFileDialog.Title = SR.GetSelectedFileTitle;
                        openFileDialog.DefaultExt = ApplicationFileExtensions.UserProgram;
                        openFileDialog.Filter = ApplicationFileExtensions.AllUserProgramFilterEnglish;
                    }
                    break;
                case TransferType.BootApp:
                    {
                        openFileDialog.Title = SR.GetSelectedFileTitle;
                        openFileDialog.DefaultExt = ApplicationFileExtensions.UserBootApplication;
                        openFileDialog.Filter = ApplicationFileExtensions.AllUserBootApplicationFilterEnglish;
                    }
                    break;
                case TransferType.WebpagesImage:
                    {
                        openFileDialog.Title = SR.GetWebpagesDeploymentFileTitle;
                        openFileDialog.DefaultExt = ".fsi";
                        openFileDialog.Filter = $"{SR.FileSystemImage}|*.fsi";
                    }
                    break;
                case TransferType.FPGAFirmware:
                    {
                        openFileDialog.Title = SR.GetFPGADeploymentFileTitle;
                        openFileDialog.DefaultExt = ".img";
                        openFileDialog.Filter = $"{SR.FileFirmwareImage}|*.img";
                    }
                    break;
            }

            if (!string.IsNullOrEmpty(initalDirectory))
            {
                openFileDialog.InitialDirectory = initalDirectory;
            }

            if (customPlaces != null)
            {
                foreach (string place in customPlaces)
                {
                    openFileDialog.CustomPlaces.Add(new FileDialogCustomPlace(place));
                }
            }

            // Applied after the switch so an explicit extension or filter replaces the type
            // preset; null or empty values keep the preset.
            if (!string.IsNullOrEmpty(defaultExtension))
            {
                openFileDialog.DefaultExt = defaultExtension;
            }

            if (!string.IsNullOrEmpty(fileFilter))
            {
                openFileDialog.Filter = fileFilter;
            }

            try
            {
                // The file must still exist after the dialog closes; otherwise an empty string is
                // returned, just as for a cancel.
                if (openFileDialog.ShowDialog() == true && File.Exists(openFileDialog.FileName))
                {
                    return openFileDialog.FileName;
                }
            }
            catch (Exception)
            {
                // Any exception while showing the dialog is reported with the drive-disconnected
                // transfer warning and becomes an empty result.
                MessageDialog.Warning(SR.TransferFailedDriveDisconnected, SR.TransferFailed);
                return string.Empty;
            }

            return string.Empty;
        }
        #endregion
    }
}
