using System;

using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Devices;
using FenveZa.Connection;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Virgo.ProjectActivity.Drives.Events;
using FenveZa.Setup.Services.Communications;
using FenveZa.Services.Devices;
using FenveZa.Transfers;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using FenveZa.Virgo.ProjectActivity;


namespace FenveZa.Connect.Views.Drive.General.DriveSetup
{
    internal class ConnectComm : IAppCommsOperations
    {
        #region Properties

        private IOnlineManager OnlineManager { get; }

        private ICommandManager CommandManager { get; }

        private ITransferManager TransferManager { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectComm"/> class.
        /// </summary>
        public ConnectComm()
        {
            OnlineManager = IoC.GetInstance<IOnlineManager>();
            CommandManager = IoC.GetInstance<ICommandManager>();
            TransferManager = IoC.GetInstance<ITransferManager>();
        }

        #endregion

        #region IAppCommsOperations

        /// <summary>
        /// Deletes a file on the target device.
        /// </summary>
        /// <param name="device">The target device</param>
        /// <param name="file">The file name</param>
        public bool DeleteFile(IDevice device, string file)
        {
            // Only devices whose value provider is an IConnection can reach files; a null device
            // or any other provider returns false rather than throwing.
            if ((device?.ValueProvider as IConnection) is {} connection)
            {
                return connection.FileOperations.DeleteFile(file);
            }

            return false;
        }

        /// <summary>
        /// Determines whether file exists on the target device.
        /// </summary>
        /// <param name="device">The target device</param>
        /// <param name="file">The file name</param>
        public bool FileExists(IDevice device, string file)
        {
            if ((device?.ValueProvider as IConnection) is {} connection)
            {
                return connection.FileOperations.FileExists(file);
            }

            return false;
        }


        /// <summary>
        /// Determines whether the file on the target device is write-only.
        /// </summary>
        /// <param name="device">The target device</param>
        /// <param name="file">The file name</param>
        public bool IsFileWriteOnly(IDevice device, string file)
        {
            if ((device?.ValueProvider as IConnection) is {} connection)
            {
                return connection.FileOperations.IsFileWriteOnly(file);
            }

            return false;
        }

        /// <inheritdoc/>
        public bool ReadFile(IDevice device, string sourceFile, string destinationFile, FileReadWriteOptions options, Action<bool> OnComplete)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public bool ReadFileBytes(IDevice device, string sourceFile, FileReadWriteOptions options, Action<bool, byte[]> OnComplete)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public bool WriteFile(IDevice device, string sourceFile, string destinationFile, FileReadWriteOptions options, Action<bool> OnComplete)
        {
            throw new NotSupportedException();
        }

        /// <inheritdoc/>
        public bool WriteFileBytes(IDevice device, byte[] sourceBuffer, int numberOfBytes, string destinationFile, FileReadWriteOptions options, Action<bool> OnComplete)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reset the drive
        /// </summary>
        /// <param name="device"></param>
        /// <param name="silent"></param>
        /// <returns></returns>
        public bool ResetDrive(IDevice device, bool silent = true)
        {
            // Silent mode resets directly and returns the device's own result; a null device gives
            // false.
            if (silent)
            {
                return device?.Reset() ?? false;
            }

            // Non-silent mode runs the shell command, which may interact with the user, so true
            // only means the command was started.
            var command = CommandManager.GetCommandByName("ResetDeviceCommand");
            command.Execute(new DeviceCommandContext(this, device));
            return true;
            
        }

        /// <summary>
        /// Save current and default parameters to NVM
        /// </summary>
        /// <param name="device"></param>
        /// <param name="silent"></param>
        /// <returns></returns>
        public bool Save(IDevice device, bool silent = true)
        {
            if (silent)
            {
                // Silent save goes straight to the value provider; a null device gives false.
                return device?.SaveToValueProvider(true) ?? false;
            }

            var command = CommandManager.GetCommandByName("NVRamSaveCommand");
            command.Execute(new DeviceCommandContext(this, device));
            return true;
        }

        /// <summary>
        /// Request that a device go online.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="onComplete">An optional delegate to be invoked when the online transition is complete</param>
        /// <returns>true if the transition was successfully initiated. Note that the delegate is not guaranteed to be invoked for all cases in which this method returns true</returns>
        public bool SetDriveOnline(IDevice device, Action<bool> onComplete)
        {
            // An already online device completes at once with success and no transition is
            // requested.
            if (device != null && (device.OnlineState == OnlineState.Online))
            {
                onComplete?.Invoke(true);
                return true;
            }

            // The handler removes itself on first completion, so the callback fires at most once
            // per request through this path.
            void OnOnlineTransitionCompleted(object sender, OnlineTransitionEventArgs e)
            {
                OnlineManager.OnlineTransitionCompleted -= OnOnlineTransitionCompleted;
                onComplete?.Invoke(e.Success);
            }

            // Subscribe before asking the manager, so a completion raised during the call itself
            // is not missed.
            OnlineManager.OnlineTransitionCompleted += OnOnlineTransitionCompleted;

            var result = OnlineManager.SetDriveOnline(device as IDrive);

            // On a refused request the handler is removed and the caller still gets a false
            // callback.
            if (!result)
            {
                onComplete?.Invoke(false);
                OnlineManager.OnlineTransitionCompleted -= OnOnlineTransitionCompleted;
            }
            
            return result;
        }

        /// <summary>
        /// Requests that a device go offline.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public bool SetDriveOffline(IDevice device)
        {
            return OnlineManager.SetDriveOffline(device as IDrive, DriveOfflineOptions.ShowData);
        }

        /// <summary>
        /// Attempts to copy parameter values from an online device to its offline counterpart
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public bool CopyOnlineChangesToOffline(IDevice device)
        {
            // Only an online drive has an offline counterpart to copy into; anything else returns
            // false. The device must not be null here.
            if (device.OnlineState == OnlineState.Online && (device is IDrive drive))
            {
                var offlineDrive = IoC.GetInstance<IOfflineParameterResolver>().Resolve(device, drive.OfflineDrive);
                return offlineDrive;
            }

            return false;
        }

        public IDevice GetOfflineDevice(IDevice device)
        {
            if (device == null)
            {
                return null;
            }

            // An offline device is its own offline counterpart; an online non-drive has none and
            // yields null.
            if (device.OnlineState == OnlineState.Offline)
            {
                return device;
            }

            if (device is IDrive drive)
            {
                return drive.OfflineDrive;
            }

            return null;
        }

        /// <summary>
        /// Allows the program client to prompt the user if the drive identified by the parameter address is different to the current physical network settings
        /// for that device
        /// </summary>
        public bool PromptConnectionAddressChange(IDevice device)
        {
            // Always returns true; the outcome of the prompt is not reported.
            var command = CommandManager.GetCommandByName("ChangeDriveConnectionSettingsCommand");
            command.Execute(new DeviceCommandContext(this, device));
            return true;
        }

        /// <summary>
        /// Upload the online device to program file
        /// </summary>
        /// <param name="device"></param>
        /// <param name="onComplete"></param>
        /// <returns></returns>
        public bool UploadOnlineDeviceToFile(IDevice device, Action<IParameterFile> onComplete = null)
        {
            var tempFile = new ParameterFile();
            // The dialog closes itself when done, and the upload fills a fresh parameter file that
            // only the callback receives.
            var transferResult = IoC.GetInstance<ISimpleTransferDialog>().TransferParameterFile(TransferDirection.FromDevice, tempFile, device, CloseDialogOptions.AlwaysClose);

            if (onComplete != null)
            {
                // The callback also gets the file when the prompt was avoided, but the return
                // value is true only for a plain success.
                onComplete((transferResult.Result == TransferResult.Succeeded ||
                            transferResult.Result == TransferResult.PromptAvoided)
                    ? tempFile as IParameterFile
                    : null);
            }

            return transferResult.Result == TransferResult.Succeeded;
        }

        /// <summary>
        /// Uploads solution values from device.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="onComplete"></param>
        public bool UploadOnlineParameters(IDevice device, Action<bool> onComplete = null)
        {
            ITransferJob job = null;
                
            // The command starts the transfer job internally, so the job is captured from the
            // manager's event to read its result afterwards.
            void OnActiveJobChanged(object sender, TransferJobChangedEventArgs e)
            {
                if (e.NewJob != null)
                {
                    job = e.NewJob;
                }
            }

            TransferManager.ActiveJobChanged += OnActiveJobChanged;

            var command = CommandManager.GetCommandByName("UploadValuesToProjectDriveCommand");
            command.Execute(new DeviceCommandContext(this, device));

            // Unsubscribe right after the command so later jobs from other sources are not
            // captured; this assumes the command runs the job before returning.
            TransferManager.ActiveJobChanged -= OnActiveJobChanged;

            // No captured job means failure; a prompt-avoided job counts as success here, unlike
            // in UploadOnlineDeviceToFile.
            var success = job?.Result == TransferResult.Succeeded || job?.Result == TransferResult.PromptAvoided;

            if (onComplete != null)
            {
                onComplete.Invoke(success);
            }

            return success;
        }

        /// <summary>
        /// Downloads solution values to device.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="onComplete"></param>
        public bool DownloadOfflineParameters(IDevice device, Action<bool> onComplete = null)
        {
            ITransferJob job = null;
                
            void OnActiveJobChanged(object sender, TransferJobChangedEventArgs e)
            {
                if (e.NewJob != null)
                {
                    job = e.NewJob;
                }
            }

            TransferManager.ActiveJobChanged += OnActiveJobChanged;

            var command = CommandManager.GetCommandByName("DownloadProjectValuesToDriveCommand");
            // The "NoInteraction" context asks the command to run without user prompts.
            command.Execute(new DeviceCommandContext("NoInteraction", this, device));

            TransferManager.ActiveJobChanged -= OnActiveJobChanged;

            var success = job?.Result == TransferResult.Succeeded || job?.Result == TransferResult.PromptAvoided;

            if (onComplete != null)
            {
                onComplete.Invoke(success);
            }

            return success;
        }

        #endregion

    }
}
