/*
 * Imports and exports macro parameter files chosen through Win32 open and save dialogs, and
 * reports results as MacroFileServiceResponse objects instead of letting exceptions from the
 * dialogs, file loading, restoring or saving escape. Import takes the device offline and loads the
 * chosen file. It then has the connection restore parameters and settings from that file's path,
 * and copies each file property into the device settings before running the settings import.
 * Export fills a new macro ParameterFile with the device's identity, the cached view parameters,
 * the device settings and each occupied slot's device, then saves it to the chosen path.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using FenveZa.Connect.Extensions;
using FenveZa.Files;
using FenveZa.Parameters;
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.Configuration;
using RENLEZA.Aoi.Properties;
using Microsoft.Win32;
using NLog;
using ParameterFileStatus = FenveZa.Parameters.ParameterFileStatus;

namespace RENLEZA.Aoi.Services.MacroFileService.PlcCm
{
    public sealed class MacroFileService : IMacroFileService
    {
        /// <summary>
        /// Shared by all instances. It logs exceptions caught while loading, restoring, building or
        /// saving, but not exceptions thrown by the dialogs, which are only returned in the
        /// response.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly IConnectDevice _connectDevice;
        /// <summary>
        /// Supplies the ViewParameters that Export writes into the file.
        /// </summary>
        private readonly ICachedParameterRepository _cachedParameterRepository;
        /// <summary>
        /// Import writes the restored file properties into this provider, and Export reads device
        /// settings from it.
        /// </summary>
        private readonly ISettingsProvider _settingsProvider;
        /// <summary>
        /// Its Import runs only after every restored property has been written to the settings
        /// provider.
        /// </summary>
        private readonly ISettingsProviderImportExport _settingsProviderImportExport;
    
        public MacroFileService(IConnectDevice connectDevice, ICachedParameterRepository cachedParameterRepository,
            ISettingsProvider settingsProvider, ISettingsProviderImportExport settingsProviderImportExport)
        {
            _connectDevice = connectDevice;
            _cachedParameterRepository = cachedParameterRepository;
            _settingsProvider = settingsProvider;
            _settingsProviderImportExport = settingsProviderImportExport;
        }

        /// <summary>
        /// Imports a macro parameter file and loads all output parameters and save them to the project file.
        /// </summary>
        /// <returns>A message indicating success or failure.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Any unexpected error should not close the application.")]
        public IMacroFileServiceResponse Import()
        {
            string filter = ParameterFileExtensions.MacroParameterFileFilterText;

            // The dialog opens in the device's local macro folder and uses the shared macro
            // filter, so Import and Export offer the same file type.
            var openFileDialog = new OpenFileDialog
            {
                Filter = filter,
                InitialDirectory = _connectDevice.GetDirectoryPath(SpecialDirectory.LocalMacroFiles)
            };

            bool? result;
            try
            {
                // Any exception from showing the dialog is returned with the removed-media message
                // and is not logged.
                result = openFileDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                return MacroFileServiceResponse.Failed(Resources.MacroFileService_CrashFromRemovedMedia, ex);
            }

            // ShowDialog returns a nullable bool, so both null and false count as cancellation, as
            // does an empty file name.
            if (result != true || string.IsNullOrEmpty(openFileDialog.FileName))
            {
                return MacroFileServiceResponse.Failed(Resources.MacroFileService_User_cancelled, null);
            }

            // Close any communications with the device.
            _connectDevice.GoOffline(OfflineAction.Restoring);

            // By this point the device has already been taken offline, and none of the failure
            // returns below call the connection again.
            var parameterFile = new ParameterFile();
            try
            {
                // Load reports ordinary errors through its status rather than by throwing. Any
                // status other than Success is put into the message, while exceptions go to the
                // catch below and are logged.
                ParameterFileStatus loadStatus = parameterFile.Load(openFileDialog.FileName);

                if (loadStatus != ParameterFileStatus.Success)
                {
                    return MacroFileServiceResponse.Failed(
                        string.Format(Resources.MacroFileService_Import_LoadFromDiskFailed__ErrorCode, loadStatus), 
                        null);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, ex.Message);
                return MacroFileServiceResponse.Failed(string.Format(
                    Resources.MacroFileService_Import_LoadFromDiskFailed__Exception,
                    ex.Message), ex);
            }

            // If the load succeeded we then want to try and apply the output parameters to the device.
            try
            {
                // At the end of this three things have happened:
                // 1) The device settings and drive parameters have been restored
                // 2) The settings file has been updated. Hopefully.
                // 3) The project file has been restored and updated.
                string message; 
                // The restore re-reads the file from the FullPath of the file loaded above, with
                // LoadSettings. On failure, the text from the out message goes into the response,
                // not the enum result.
                LoadParametersFromFileResult refreshResult =
                    _connectDevice.LoadParametersFromFile(
                        parameterFile.FullPath, 
                        ParameterFileLoadOptions.LoadSettings,
                        out message);
                if (refreshResult != LoadParametersFromFileResult.Success)
                {
                    return MacroFileServiceResponse.Failed(
                        string.Format(Resources.MacroFileService_Import_RestoreToProjectFailed__ErrorCode, message), 
                        null);
                }

                // Loop through the settings we restored so they are saved in the project file.
                foreach (var setting in parameterFile.PropertyCollection)
                {
                    // Each file property is stored under its own name, so the project file ends up
                    // holding the same device settings that were restored.
                    _settingsProvider.WriteDeviceSetting(setting.Name, setting.Value);
                }

                _settingsProviderImportExport.Import();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, ex.Message);
                return MacroFileServiceResponse.Failed(string.Format(
                    Resources.MacroFileService_Import_RestoreToProjectFailed__Exception,
                    ex.Message), ex);
            }

            // This is reached only when load, restore, every setting write and the settings import
            // all finished without error.
            return MacroFileServiceResponse.Succeeded(Resources.MacroFileService_Import_ImportSucceeded);
        }

        /// <summary>
        /// Exports a macro parameter file to disk all output parameters.
        /// </summary>
        /// <returns>A message indicating success or failure.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Any unexpected error should not close the application.")]
        public IMacroFileServiceResponse Export()
        {
            var file = new ParameterFile { FileType = ParameterFileType.Macro };

            // The suggested name has a minute-level timestamp, so two exports in the same minute
            // propose the same name, and the dialog decides what happens then.
            string filename = "Macro " + DateTime.Now.ToString("yyyy-MM-dd HHmm");
            filename += ParameterFileExtensions.MacroParameterFile;

            string filter = ParameterFileExtensions.MacroParameterFileFilterText;
            var saveFileDialog = new SaveFileDialog
            {
                Filter = filter,
                FileName = filename,
                InitialDirectory = _connectDevice.GetDirectoryPath(SpecialDirectory.LocalMacroFiles)
            };

            bool? result;
            try
            {
                result = saveFileDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                return MacroFileServiceResponse.Failed(Resources.MacroFileService_CrashFromRemovedMedia, ex);
            }
            
            // Unlike Import, an empty file name is not checked here; only a result other than true
            // counts as cancellation.
            if (result != true)
            {
                return MacroFileServiceResponse.Failed(Resources.MacroFileService_User_cancelled, null);
            }

            string fileName = saveFileDialog.FileName;

            try
            {
                file.FileType = ParameterFileType.Macro;
                file.Create();

                // The device's classifier, mode, model, region and firmware version are copied so
                // the file describes the device it came from.
                file.Classifier = _connectDevice.UnderlyingDevice.Classifier;
                file.Mode = _connectDevice.UnderlyingDevice.Mode;
                file.Model = _connectDevice.UnderlyingDevice.Model;
                file.Region = _connectDevice.UnderlyingDevice.Region;
                file.FirmwareVersion = _connectDevice.UnderlyingDevice.FirmwareVersion;
                file.AddParameters(_cachedParameterRepository.ViewParameters);

                // Passes the pattern ".*" with the Device context. A null setting value is written
                // as a null string through the null-conditional operator, not turned into text.
                foreach (var setting in _settingsProvider.GetSettings(".*", SettingContext.Device))
                {
                    file.SetProperty(setting.Key, setting.Value?.ToString(), true);
                }

                foreach (var slot in _connectDevice.UnderlyingDevice.Slots)
                {
                    // Slots without a device are skipped. Each added option is given its slot
                    // device's firmware version.
                    if (slot.Device != null)
                    {
                        file.AddOption(slot.Device, false).FirmwareVersion = slot.Device.FirmwareVersion;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, ex.Message);
                return MacroFileServiceResponse.Failed(string.Format(
                    Resources.MacroFileService_Export_ExportSettingsFailed__Exception,
                    ex.Message), ex);
            }

            // Building the file and saving it are kept in separate try blocks so the failure
            // message says which stage failed. Any exception while saving is reported as a failed
            // response.
            try
            {
                // SaveAs reports problems through its status. A status other than Success is
                // turned into a failed response that includes the status name, and no exception is
                // attached.
                ParameterFileStatus parameterFileStatus = file.SaveAs(fileName);

                return parameterFileStatus == ParameterFileStatus.Success
                    ? MacroFileServiceResponse.Succeeded(Resources.MacroFileService_Export_succeeded)
                    : MacroFileServiceResponse.Failed(string.Format(Resources.MacroFileService_Export_Save_failed__ErrorCode, parameterFileStatus.ToString()), null);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, ex.Message);
                return MacroFileServiceResponse.Failed(string.Format(
                    Resources.MacroFileService_Export_Save_failed__Exception,
                    ex.Message), ex);
            }
        }
    }
}
