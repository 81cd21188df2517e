/*
 * A shell command that uploads a scope file from an online drive and loads its data into the
 * LoggerFileData passed as the command parameter. OnIsAvailable requires that parameter's device
 * to use a comms value provider. OnExecute creates a new executor on each run with the imported
 * job factory and drive finder. It relays the executor's completion and progress events as this
 * command's own, then starts it.
 */
using System;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils;
using FenveZa.Parameters.Values;
using FenveZa.Services.Devices;
using FenveZa.Services.Transfer;
using FenveZa.Transfers;
using FenveZa.Connection;
using FenveZa.Virgo.UI.Views.Scope.Common;

namespace FenveZa.Virgo.UI.Views.Scope.Commands
{
    [ExportCommand("QDT")]
    public class UploadScopeFileCommand : DeviceControlCommand
    {
        /// <summary>
        /// Handed to the executor, which creates the read-file job from it. When it is null, no
        /// transfer starts.
        /// </summary>
        [Import]
        private ITransferJobFactory _jobFactory;

        /// <summary>
        /// AllowDefault means the import may be null when no export exists. It is only passed
        /// through to the executor.
        /// </summary>
        [Import(AllowDefault = true)]
        private Lazy<IConnectedDriveFinder> _connectedDriveFinder;

        public UploadScopeFileCommand()
            : base(Strings.SR.UploadScopeFileCommand_Title, "UploadScopeFileCommand", typeof(DeviceControlCommand), Strings.SR.UploadScopeFileCommand_ToolTip)
        {
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri(@"/Images/UploadScopeFileCommand.png");
        }

        public delegate void ExecuteCompletedEventHandler(object sender, EventArgs e);
        public event ExecuteCompletedEventHandler ExecuteCompleted;

        public delegate void ProgressChangedEventHandler(object sender, TransferProgressEventArgs e);
        public event ProgressChangedEventHandler ProgressChanged;

        /// <summary>
        /// Available when the device's ValueProvider is a comms provider (the drive is online), as
        /// Execute requires.
        /// </summary>
        protected override bool OnIsAvailable(CommandContext commandContext)
        {
            // A null context, or a parameter that is not LoggerFileData, makes the command
            // unavailable.
            if (commandContext == null)
            {
                return false;
            }

            LoggerFileData loggerFileData = commandContext.Parameter as LoggerFileData;
            if (loggerFileData == null)
            {
                return false;
            }

            return (loggerFileData.Device != null) && (loggerFileData.Device.ValueProvider is ICommsValueProvider);
        }

        protected override void OnExecute(CommandContext commandContext)
        {
            // Any other parameter type is ignored without raising ExecuteCompleted.
            if ((commandContext != null) && commandContext.Parameter is LoggerFileData)
            {
                UploadScopeFileCommandExecutor uploadScopeFileCommandExecutor =
                            new UploadScopeFileCommandExecutor("Upload scope file", commandContext, _connectedDriveFinder, this._jobFactory);

                // Each relay raises this command's event with the command as sender. Listeners
                // therefore subscribe once to the command rather than to each short-lived
                // executor.
                uploadScopeFileCommandExecutor.ExecuteCompleted += (sender, args) =>
                {
                    if (ExecuteCompleted != null)
                    {
                        ExecuteCompleted(this, args);
                    }
                };

                uploadScopeFileCommandExecutor.ProgressChanged += (sender, args) =>
                {
                    if (ProgressChanged != null)
                    {
                        ProgressChanged(this, args);
                    }
                };

                // Returns once the transfer is started. The result arrives later through
                // ExecuteCompleted and the LoggerFileData status.
                uploadScopeFileCommandExecutor.Execute();
            }
        }

        public override int SortIndex
        {
            get
            {
                return 250;
            }
        }
    }
}
