/*
 * Runs one scope file upload. It builds a timestamped temporary CSV path in the user app-data
 * folder and takes the drive file path from the LoggerFileData. It then starts a read-file
 * transfer job and forwards the job's progress events. On completion it maps the job result to the
 * LoggerFileData status and message, loads the data when the transfer succeeded, deletes the
 * temporary file, detaches from the job and raises ExecuteCompleted.
 */
using System;
using System.IO;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.Application.Systems;
using FenveZa.Connection;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using FenveZa.Services.Transfer;
using FenveZa.Transfers;
using FenveZa.Virgo.UI.Views.Scope.Common;
using Strings_SR = FenveZa.Virgo.UI.Views.Scope.Strings.SR;

namespace FenveZa.Virgo.UI.Views.Scope.Commands
{
    class UploadScopeFileCommandExecutor : CommandExecutor
    {
        private readonly ITransferJobFactory _jobFactory;
        private readonly Lazy<IConnectedDriveFinder> _connectedDriveFinder;
        private readonly LoggerFileData _scopeFileData;
        private readonly string _temporaryScopeFilename = string.Empty;
        /// <summary>
        /// Set in StartTransfer and cleared in CleanUpJobObject. OnJobTransferCompleted reads it,
        /// so it must still be set when that handler runs.
        /// </summary>
        private ITransferJob _currentJob;

        internal UploadScopeFileCommandExecutor(string displayText, CommandContext context, Lazy<IConnectedDriveFinder> connectedDriveFinder, ITransferJobFactory jobFactory)
            :base(displayText, Strings_SR.UploadScopeFileCommand_Title, context)
        {
            this._jobFactory = jobFactory;
            this._connectedDriveFinder = connectedDriveFinder;

            // The name carries day, month, year, hour, minute and second digits, so each upload
            // uses a path unique to the second it was created.
            this._temporaryScopeFilename = Path.Combine(SystemInfo.UserAppDataFilesPath, string.Format("ScopeCsvFileToUseForViewing{0}.csv", DateTime.Now.ToString("ddMMyyyyHHmmss")));
            
            // Null when the context parameter is not LoggerFileData. UploadScopeFileCommand only
            // builds an executor for a LoggerFileData parameter.
            this._scopeFileData = context.Parameter as LoggerFileData;
            if (this._scopeFileData != null)
            {
                this.DeviceScopeFilename = this._scopeFileData.DriveFilePath;
            }
        }

        public event ExecuteCompletedEventHandler ExecuteCompleted;

        public delegate void ExecuteCompletedEventHandler(object sender, EventArgs e);

        public event ProgressChangedEventHandler ProgressChanged;

        public delegate void ProgressChangedEventHandler(object sender, TransferProgressEventArgs e);
        
        public string DeviceScopeFilename { get; set; }

        public bool IsTransferring { get; set; }

        public string Status { get; set; }

        internal override void Execute()
        {
            // This repeats the command's availability test. When it fails, nothing starts and
            // ExecuteCompleted is not raised.
            if ((this._scopeFileData.Device != null) && (this._scopeFileData.Device.ValueProvider is ICommsValueProvider))
            {
                // If _jobFactory is null, StartTransfer does nothing and OtherError remains the
                // status.
                this._scopeFileData.Status = LoggerFileDataStatus.OtherError;
                this.IsTransferring = true;
                this.StartTransfer(this._scopeFileData.Device, this.DeviceScopeFilename, this._temporaryScopeFilename);
            }
        }

        private void StartTransfer(FenveZa.Devices.IDevice device, string driveFile, string localFile)
        {
            if (this._jobFactory != null)
            {
                this._currentJob = this._jobFactory.CreateReadFileJob(device, driveFile, localFile, FileTransferOptions.Default, null);

                // Handlers are attached before Start, so completion or progress raised as soon as
                // the job starts still reaches them.
                this._currentJob.TransferCompleted += new EventHandler(this.OnJobTransferCompleted);
                this._currentJob.ProgressChanged += new EventHandler<TransferProgressEventArgs>(this.OnJobProgressChanged);

                this._scopeFileData.Status = LoggerFileDataStatus.ExtractingData;
                this._currentJob.Start();
            }
        }

        private void CleanUpJobObject()
        {
            // Freshly built delegates still unsubscribe, because delegate equality compares the
            // target and the method.
            this._currentJob.TransferCompleted -= new EventHandler(this.OnJobTransferCompleted);
            this._currentJob.ProgressChanged -= new EventHandler<TransferProgressEventArgs>(this.OnJobProgressChanged);
            this._currentJob = null;
        }

        private void OnJobTransferCompleted(object sender, EventArgs e)
        {
            // Results other than Completed, Failed and Aborted leave the status at ExtractingData,
            // so the load step below is skipped.
            switch (this._currentJob.Result)
            {
                case TransferResult.Completed:
                    this._scopeFileData.LoggerFileDataStatusMessage = Strings_SR.UploadScopeFileDialog_TransferCompleted;
                    this._scopeFileData.Status = LoggerFileDataStatus.TransferCompleted;
                    break;

                case TransferResult.Failed:
                case TransferResult.Aborted:

                    ValueStatus jobStatus = this._currentJob.StatusCode;

                    // The job's status code picks the specific status. The missing-file and
                    // read-error cases get localized texts inside the transfer-error message.
                    if (jobStatus == ValueStatus.FILEMISSING_ERROR)
                    {
                        this._scopeFileData.Status = LoggerFileDataStatus.FileMissing;
                        this._scopeFileData.LoggerFileDataStatusMessage = string.Format(Strings_SR.UploadScopeFileDialog_TransferErrors, Strings_SR.FileMissing);
                    }
                    else if (jobStatus == ValueStatus.FILEREAD_ERROR)
                    {
                        this._scopeFileData.Status = LoggerFileDataStatus.FileReadError;
                        this._scopeFileData.LoggerFileDataStatusMessage = string.Format(Strings_SR.UploadScopeFileDialog_TransferErrors, Strings_SR.FileReadError);
                    }
                    else
                    {
                        this._scopeFileData.Status = LoggerFileDataStatus.OtherError;
                        // Any other status code appears in the message by its enum name.
                        this._scopeFileData.LoggerFileDataStatusMessage = string.Format(Strings_SR.UploadScopeFileDialog_TransferErrors, this._currentJob.StatusCode.ToString());
                    }

                    break;
            }

            if (this._scopeFileData.Status == LoggerFileDataStatus.TransferCompleted)
            {
                try
                {
                    string errorMessage;
                    // On false the method supplies an error message that becomes the status
                    // message. On true the status moves to DataExtracted.
                    if (!this._scopeFileData.LoadDataFromFile(this._temporaryScopeFilename, out errorMessage))
                    {
                        this._scopeFileData.Status = LoggerFileDataStatus.OtherError;
                        this._scopeFileData.LoggerFileDataStatusMessage = errorMessage;
                    }
                    else
                    {
                        this._scopeFileData.Status = LoggerFileDataStatus.DataExtracted;
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Runs whether loading succeeded, failed or threw, so the temporary file is
                    // removed after every load attempt.
                    File.Delete(this._temporaryScopeFilename);
                }
            }

            // The job is detached and IsTransferring cleared before ExecuteCompleted, so handlers
            // see the finished state.
            this.CleanUpJobObject();

            this.IsTransferring = false;
            if (this.ExecuteCompleted != null)
            {
                // Forwards the job's own event args, with this executor as sender.
                this.ExecuteCompleted(this, e);
            }
        }

        private void OnJobProgressChanged(object sender, TransferProgressEventArgs e)
        {
            // Progress is passed straight through. UploadScopeFileCommand re-raises it with itself
            // as sender.
            if (this.ProgressChanged != null)
            {
                this.ProgressChanged(this, e);
            }
        }
    }
}
