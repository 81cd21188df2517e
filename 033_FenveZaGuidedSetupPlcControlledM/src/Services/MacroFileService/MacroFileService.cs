/*
 * Moves a drive's macro parameter set between a file on disk and the connected project, using file
 * dialogs to pick the path. Import asks for a file, takes the device offline for restoring, loads
 * the file, hands its path to the device loader, then writes each stored property into device
 * settings before running the settings import step. Export builds a macro file from the device
 * identity, the cached view parameters, the exported settings and each occupied option slot, then
 * saves it to the chosen path. Cancellation and caught exceptions come back as failed
 * MacroFileServiceResponse values rather than thrown exceptions.
 */
using FenveZa.Common.Extensions;
using FenveZa.Connect.Extensions;
using FenveZa.Files;
using FenveZa.GuidedSetup.PlcControlledMotion.Properties;
using FenveZa.GuidedSetup.Shared.Configuration;
using FenveZa.GuidedSetup.Shared.Services.MacroFileService;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;
using Microsoft.Win32;
using System;
using System.IO;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Services.MacroFileService
{
    /// <summary>
    /// Holds only injected services; each Import or Export call creates its own dialog and
    /// parameter file, so calls do not depend on one another.
    /// </summary>
    public sealed class MacroFileService : IMacroFileService
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly IConnectDevice _connectDevice;
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private readonly ISettingsProvider _settingsProvider;
        private readonly ISettingsProviderImportExport _settingsProviderImportExport;

        public MacroFileService(IConnectDevice connectDevice,
            ICachedParameterRepository cachedParameterRepository,
            ISettingsProvider settingsProvider, 
            ISettingsProviderImportExport settingsProviderImportExport)
        {
            _connectDevice = connectDevice;
            _cachedParameterRepository = cachedParameterRepository;
            _settingsProvider = settingsProvider;
            _settingsProviderImportExport = settingsProviderImportExport;
        }

        /// <summary>
        /// Returns at the first failing stage (dialog error, cancel, disk load, project restore);
        /// success is reported only when all stages pass.
        /// </summary>
        public IMacroFileServiceResponse Import()
        {
            var filter = ParameterFileExtensions.MacroParameterFileFilterText;
            var openFileDialog = new OpenFileDialog
            {
                Filter = filter,
                InitialDirectory = _connectDevice.GetDirectoryPath(SpecialDirectory.ProjectDirectory)
            };

            bool? result;

            // An exception while showing the dialog becomes a failed response with the
            // removed-media message and the exception, instead of propagating.
            try
            {
                result = openFileDialog.ShowDialog();
            }
            catch (Exception e)
            {
                return MacroFileServiceResponse.Failed(Resources.MacroFileService_CrashFromRemovedMedia, e);
            }
            
            // ShowDialog gives false or null when the user closes without choosing; both, and an
            // empty file name, count as cancellation.
            if (result != true || string.IsNullOrEmpty(openFileDialog.FileName))
                return MacroFileServiceResponse.Failed(Resources.MacroFileService_User_cancelled, null);

            // Runs only after a file was chosen, so cancelling leaves the connection untouched;
            // nothing in this method brings the device back online when a later stage fails.
            _connectDevice.GoOffline(OfflineAction.Restoring);

            var parameterFile = new ParameterFile();

            try
            {
                // A non-success status is reported with the status value formatted into the
                // message and no exception attached.
                var status = parameterFile.Load(openFileDialog.FileName);

                if (status != ParameterFileStatus.Success)
                    return MacroFileServiceResponse.Failed(string.Format(Resources.MacroFileService_Import_LoadFromDiskFailed__ErrorCode, status), null);

            }
            catch (Exception e)
            {
                Logger.Error(e, e.Message);
                return MacroFileServiceResponse.Failed(string.Format(Resources.MacroFileService_Import_LoadFromDiskFailed__Exception, e.Message), e);
            }

            try
            {
                // The device loader reads the file again from FullPath with the setup-tools
                // option; its out error fills the message when the result is not Success.
                if (_connectDevice.LoadParametersFromFile(parameterFile.FullPath, ParameterFileLoadOptions.SetupToolsSettings, out var error) != LoadParametersFromFileResult.Success)
                    return MacroFileServiceResponse.Failed(string.Format(Resources.MacroFileService_Import_RestoreToProjectFailed__ErrorCode, error), null);

                // Each property stored in the file becomes a device setting of the same name,
                // mirroring Export's SetProperty loop; the provider's Import runs only after all
                // are written.
                foreach (var i in parameterFile.PropertyCollection)
                    _settingsProvider.WriteDeviceSetting(i.Name, i.Value);

                _settingsProviderImportExport.Import();
            }
            catch (Exception e)
            {
                Logger.Error(e, e.Message);
                return MacroFileServiceResponse.Failed(string.Format(Resources.MacroFileService_Import_RestoreToProjectFailed__Exception, e.Message), e);
            }

            return MacroFileServiceResponse.Succeeded(Resources.MacroFileService_Import_ImportSucceeded);
        }

        public IMacroFileServiceResponse Export()
        {
            // Filled only after the user picks a path, so a cancel or dialog error never gives it
            // content.
            var macroParameterFile = new ParameterFile { FileType = ParameterFileType.Macro };

            // Suggested name uses local time to the minute: at 14:05 it ends in "1405" followed by
            // the macro extension, so two exports in the same minute suggest the same name.
            var filename = $"Macro {DateTime.Now:yyyy-MM-dd HHmm}{ParameterFileExtensions.MacroParameterFile}";
            var filter = ParameterFileExtensions.MacroParameterFileFilterText;
            var saveFileDialog = new SaveFileDialog
            {
                Filter = filter,
                FileName = filename,
                InitialDirectory = _connectDevice.GetDirectoryPath(SpecialDirectory.ProjectDirectory)
            };

            bool? result;

            try
            {
                result = saveFileDialog.ShowDialog();
            }
            catch (Exception e)
            {
                return MacroFileServiceResponse.Failed(Resources.MacroFileService_CrashFromRemovedMedia, e);
            }

            // Anything but true, false or null, falls through to the cancelled response at the
            // end.
            if (result == true)
            {
                var outputPath = saveFileDialog.FileName;

                try
                {
                    macroParameterFile.FileType = ParameterFileType.Macro;
                    // Create runs before the identity fields are copied from the connected device
                    // and before any content is added.
                    macroParameterFile.Create();
                    macroParameterFile.Classifier = _connectDevice.UnderlyingDevice.Classifier;
                    macroParameterFile.Mode = _connectDevice.UnderlyingDevice.Mode;
                    macroParameterFile.Model = _connectDevice.UnderlyingDevice.Model;
                    macroParameterFile.Region = _connectDevice.UnderlyingDevice.Region;
                    macroParameterFile.FirmwareVersion = _connectDevice.UnderlyingDevice.FirmwareVersion;

                    // Only the cached view parameters are written, not a fresh read from the
                    // device.
                    macroParameterFile.AddParameters(_cachedParameterRepository.ViewParameters);

                    foreach (var setting in _settingsProvider.Export())
                    {
                        // Settings with a null value are stored with a null string rather than
                        // skipped.
                        macroParameterFile.SetProperty(setting.Key, setting.Value?.ToString());
                    }

                    // Empty slots are skipped; each fitted option device is added and its firmware
                    // version copied onto the returned entry.
                    foreach (var slot in _connectDevice.UnderlyingDevice.Slots)
                    {
                        if (slot.Device != null)
                        {
                            var slotDevice = macroParameterFile.AddOption(slot.Device, false);
                            slotDevice.FirmwareVersion = slot.Device.FirmwareVersion;
                        }
                    }
                }
                catch (Exception exc)
                {
                    Logger.Error(exc, exc.Message);
                    return MacroFileServiceResponse.Failed(string.Format(Resources.MacroFileService_Export_ExportSettingsFailed__Exception, exc.Message), exc);
                }

                try
                {
                        // Any exception from SaveAs is reported as a failed response.
                        var status = macroParameterFile.SaveAs(outputPath);

                    // A non-success status is not an exception, so it is turned into a failure
                    // carrying the status name.
                    if (status == ParameterFileStatus.Success)
                        return MacroFileServiceResponse.Succeeded(Resources.MacroFileService_Export_succeeded);

                    return MacroFileServiceResponse.Failed(string.Format(Resources.MacroFileService_Export_Save_failed__ErrorCode, status.ToString()), null);
                }
                catch (Exception ioException)
                {
                    Logger.Error(ioException, ioException.Message);
                    return MacroFileServiceResponse.Failed(string.Format(Resources.MacroFileService_Export_Save_failed__Exception, ioException.Message), ioException);
                }
            }

            return MacroFileServiceResponse.Failed(Resources.MacroFileService_User_cancelled, null);

        }
    }

    /// <summary>
    /// Instances come only from Succeeded and Failed; Failure is always the negation of Success.
    /// </summary>
    public sealed class MacroFileServiceResponse : IMacroFileServiceResponse
    {
        private MacroFileServiceResponse(bool success, string message, Exception exception)
        {
            Success = success;
            Failure = !success;
            Message = message;
            Exception = exception;
        }
        /// <summary>
        /// Default message is empty, and a success never carries an exception.
        /// </summary>
        public static IMacroFileServiceResponse Succeeded(string message = "") => new MacroFileServiceResponse(true, message, null);

        public static IMacroFileServiceResponse Failed(string message, Exception exception) => new MacroFileServiceResponse(false, message, exception);

        public bool Success { get; }
        public bool Failure { get; }
        public string Message { get; }
        public Exception Exception { get; }
    }
}
