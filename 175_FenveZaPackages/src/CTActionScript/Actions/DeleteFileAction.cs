/*
 * Deletes a file on the connected device and waits for the connection's transfer-complete event to
 * learn the outcome, forwarding transfer progress to the action's own progress event. OnExecute
 * creates a fresh completion source, subscribes both handlers, starts the delete, then races the
 * completion source against a background loop that checks the script's cancellation token once per
 * second. The handlers are detached in the finally block whatever the outcome.
 */
using FenveZa.Connection;
using System.Xml.Linq;
using System.Threading;
using System;
using System.Threading.Tasks;

namespace FenveZa.Packages.CTActionScript.Actions
{
    internal class DeleteFileAction : ActionBase
    {
        internal string FilePath { get; }

        private TaskCompletionSource<bool> _deleteCompletionSource = new TaskCompletionSource<bool>();

        internal DeleteFileAction(string name, CancellationToken cancellationToken, int numberOfRetries,
            bool continueOnError, XElement actionElement)
            : base(name, cancellationToken, numberOfRetries, continueOnError)
        {
            // The path comes from the Path attribute of a FilePath element nested inside an
            // Action.Value element.
            XElement actionValueElement = ParsingUtility.GetElement(actionElement, "Action.Value");
            var filepathElement = ParsingUtility.GetElement(actionValueElement, "FilePath");
            FilePath = ParsingUtility.ParseStringAttribute(filepathElement, "Path",
                "No filepath found for DeleteFileAction.");
            InProgressMessage = "Deleting " + FilePath + "...";
        }

        protected override async Task<bool> OnExecute(IConnection connection)
        {
            OnProgressUpdated(0);
            // A new source on each run keeps a result from an earlier attempt from being reused on
            // a retry.
            _deleteCompletionSource = new TaskCompletionSource<bool>();

            connection.FileOperations.FileTransferComplete += OnFileTransferComplete;
            connection.FileOperations.FileTransferProgressChanged += OnFileTransferProgress;

            // DeleteFile returns synchronously; false means the delete did not start, so the
            // result is set to false at once and the watcher loop below exits on its first check.
            if (!await Task.FromResult(connection.FileOperations.DeleteFile(FilePath)))
            {
                _deleteCompletionSource.SetResult(false);
            }

            var cancelTask = Task.Run(async () =>
            {
                while (!_deleteCompletionSource.Task.IsCompleted)
                {
                    if (CancellationToken.IsCancellationRequested)
                    {
                        _deleteCompletionSource.TrySetCanceled();
                        break;
                    }
                    await Task.Delay(1000);
                }
            });

            try
            {
                // Once either task ends, a requested cancellation throws here and leads to
                // CancelTransfer; a source ended by TrySetCanceled also throws when awaited and is
                // caught by the same handler.
                await Task.WhenAny(_deleteCompletionSource.Task, cancelTask);
                CancellationToken.ThrowIfCancellationRequested();
                return  await _deleteCompletionSource.Task;
            }
            catch (OperationCanceledException)
            {
                connection.FileOperations.CancelTransfer();
                return false;
            }
            finally
            {
                connection.FileOperations.FileTransferComplete -= OnFileTransferComplete;
                connection.FileOperations.FileTransferProgressChanged -= OnFileTransferProgress;
            }
        }

        private void OnFileTransferComplete(object sender, TransferCompleteEventArgs e)
        {
            // Events whose sender isn't an ICommsFileOperations are ignored and leave the wait
            // running.
            if (sender is ICommsFileOperations fileOperations)
            {
                fileOperations.FileTransferComplete -= OnFileTransferComplete;
                _deleteCompletionSource.SetResult(e.Ok);
            }
        }
        private void OnFileTransferProgress(object sender, TransferProgressEventArgs e)
        {
            OnProgressUpdated(e.Progress);
        }
    }
}
