/*
 * Copies a file from the extracted package folder to a path on the connected device and waits for
 * the transfer-complete event to learn the result. The constructor reads optional write options
 * and exactly one Source and one Destination FilePath. OnExecute resolves the source under
 * PackageProcessor.ExtractPath, refuses paths that land outside it, starts the write, and races
 * the completion source against a once-per-second cancellation watcher. The completion handler can
 * also set NumberOfRetries to zero, which the retry loop in ActionBase reads on each pass.
 */
using FenveZa.Connection;
using FenveZa.Packages.Exceptions;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace FenveZa.Packages.CTActionScript.Actions
{
    internal class FileWriteTransferAction : ActionBase
    {
        internal string SourceFilePath { get; }
        internal string DestinationFilePath { get; }
        internal FileReadWriteOptions FileWriteOptions { get; }

        internal string FileDisplayName { get; }

        private TaskCompletionSource<bool> _transferCompletionSource = new TaskCompletionSource<bool>();


        internal FileWriteTransferAction(string name, CancellationToken cancellationToken, int numberOfRetries,
            bool continueOnError, XElement actionElement)
            : base(name, cancellationToken, numberOfRetries, continueOnError)
        {
            // Timeout, PostWriteDelay and WriteBufferSize each become 0 when their attribute is
            // absent and are passed on unchanged in FileReadWriteOptions.
            int timeout = ParsingUtility.ParseIntAttributeOrDefault(actionElement, "Timeout", 0);
            int postWriteDelay = ParsingUtility.ParseIntAttributeOrDefault(actionElement, "PostWriteDelay", 0);
            int writeBufferSize = ParsingUtility.ParseIntAttributeOrDefault(actionElement, "WriteBufferSize", 0);

            FileWriteOptions = new FileReadWriteOptions { Timeout = timeout, PostWriteDelay = postWriteDelay, WriteBufferSize = writeBufferSize };

            var actionValueElement = ParsingUtility.GetElement(actionElement, "Action.Value");
            var filePaths = actionValueElement.Elements("FilePath").ToList();

            // The count is checked first; the loop below then ignores Type values other than
            // Source and Destination, so two Source entries leave DestinationFilePath null and
            // fail the second check.
            if (filePaths.Count != 2)
            {
                throw new InvalidAttributeException("FileWriteTransfer action must have exactly two FilePath elements, a Source and a Destination.");
            }

            foreach (var filePath in filePaths)
            {
                string filePathType = ParsingUtility.ParseStringAttribute(filePath, "Type", "Type attribute is required in FilePath element.");

                if (filePathType == "Source")
                {
                    SourceFilePath = ParsingUtility.ParseStringAttribute(filePath, "Path", "Source Path attribute is required.");
                }
                else if (filePathType == "Destination")
                {
                    DestinationFilePath = ParsingUtility.ParseStringAttribute(filePath, "Path", "Destination Path attribute is required.");
                }
            }

            if (SourceFilePath == null || DestinationFilePath == null)
            {
                throw new InvalidAttributeException("FileWriteTransfer action must have both a source and a destination filepath.");
            }
            // Without a FileDisplayName attribute, the source path is shown in the progress
            // message.
            FileDisplayName = ParsingUtility.ParseStringAttributeOrDefault(actionElement, "FileDisplayName", SourceFilePath);

            InProgressMessage = "Transferring '" + FileDisplayName + "' file to device...";
        }

        protected override async Task<bool> OnExecute(IConnection connection)
        {
            _transferCompletionSource = new TaskCompletionSource<bool>();
            // A null extract path throws MissingElementException, which is not caught here, so
            // OnExecute ends with that exception instead of returning false.
            string extractPath = PackageProcessor.ExtractPath ?? throw new MissingElementException("No extract path found.");
            string writeFilePath = Path.Combine(extractPath, SourceFilePath);

            // This check runs before any handler is subscribed, so the early return leaves nothing
            // to detach.
            if (!IsWithinFolder(extractPath, writeFilePath))
            {
                return false;
            }

            connection.FileOperations.FileTransferComplete += OnFileTransferComplete;
            connection.FileOperations.FileTransferProgressChanged += OnFileTransferProgress;

            // False from WriteFile means the write did not start; the result is set at once and
            // the watcher loop ends on its first check.
            if (!connection.FileOperations.WriteFile(writeFilePath, DestinationFilePath, FileWriteOptions))
            {
                _transferCompletionSource.SetResult(false);
            }

            var cancelTask = Task.Run(async () =>
            {
                while (!_transferCompletionSource.Task.IsCompleted)
                {
                    if (CancellationToken.IsCancellationRequested)
                    {
                        _transferCompletionSource.TrySetCanceled();
                        break;
                    }
                    await Task.Delay(1000);
                }
            });

            try
            {
                // A requested cancellation throws here once either task ends; awaiting a source
                // ended by TrySetCanceled throws too, and both paths reach CancelTransfer and
                // return false.
                await Task.WhenAny(_transferCompletionSource.Task, cancelTask);
                CancellationToken.ThrowIfCancellationRequested();
                return await _transferCompletionSource.Task;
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

        /// <summary>
        /// Both paths are made absolute, which resolves ".." segments, and a separator is added to
        /// the base so that a sibling folder sharing its prefix does not match. With base C:\pkg,
        /// "..\x.bin" resolves to C:\x.bin and fails, C:\pkg2\x.bin also fails, and C:\pkg\fw\x.bin
        /// passes; the comparison ignores case, and an empty base means the current directory.
        /// </summary>
        private static bool IsWithinFolder(string baseFolder, string path)
        {
            string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                fullBase += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        private void OnFileTransferProgress(object sender, TransferProgressEventArgs e)
        {
            OnProgressUpdated(e.Progress);
        }

        /// <summary>
        /// Setting NumberOfRetries to 0 ends the retry loop in ActionBase.ExecuteSubActions after
        /// the current attempt, because its bound is read again on each pass; the
        /// FailedAfterRetries report then shows 0, and the change stays on this instance.
        /// </summary>
        private void OnFileTransferComplete(object sender, TransferCompleteEventArgs e)
        {
            if (sender is ICommsFileOperations fileOperations)
            {
                fileOperations.FileTransferComplete -= OnFileTransferComplete;
                fileOperations.FileTransferProgressChanged -= OnFileTransferProgress;

                //Only a transfer that exceeded the memory limit is retried
                if(!e.Ok && e.FileStatus != FileStatus.LimitExceeded)
                {
                    //We don't want to retry if a transfer is cancelled by the user.
                    NumberOfRetries = 0;
                }
                _transferCompletionSource.SetResult(e.Ok);
            }
        }
    }
}
