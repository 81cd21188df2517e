/*
 * Runs the selected drive items one after another. StartTransfer prepares each selected item's
 * job, applies the upload or download options from the configuration view model, and starts the
 * first item. Each item is previewed first; its job's PreviewCompleted and TransferCompleted
 * events then start its real transfer, move on to the next item, or cancel everything left.
 * Progress through the selection is held in a shared enumerator, and the ActiveTransferItem setter
 * wires up only the current job's events, so only that job can advance the sequence. Every ending
 * raises TransferCompleted: nothing selected, all items done, or a cancelled run.
 */
using FenveZa.Services.TransferManager.UI.ViewModels;
using FenveZa.Transfers;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Services.TransferManager.UI.Advanced
{
    internal class AdvancedTransferProcessor
    {
        ///<summary>
        ///The NLog logger
        ///</summary>
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The full list the dialog shows, stored as passed in; which items take part is read from
        /// their Selected flags only when StartTransfer runs.
        /// </summary>
        private readonly DriveTransferItem[] _driveTransferItems;

        /// <summary>
        /// Backing field; the setter keeps this item's job events subscribed to this processor.
        /// </summary>
        private TransferItem _activeTransferItem;

        /// <summary>
        /// Starts as ReadyForTransfer and moves through InProgress to Completed, Cancelled or
        /// NothingToTransfer, with CancellationInProgress between a cancel request and the
        /// cancelling of the remaining items.
        /// </summary>
        private TransferState _overallTransferState = TransferState.ReadyForTransfer;

        /// <summary>
        /// Position within the current run; null before the first run and after a run has completed
        /// or been cancelled, which StartNextPendingItem and CancelRemainingItems check to tell
        /// whether a run is still going.
        /// </summary>
        private IEnumerator<TransferItem> _transferItemEnumerator;

        /// <summary>
        /// Raised with the new item, or with null when the run runs out of items.
        /// </summary>
        internal event EventHandler<TransferItemChangedEventArgs> ActiveTransferItemChanged;

        internal event EventHandler<TransferStateChangedEventArgs> OverallTransferStateChanged;

        /// <summary>
        /// Raised when a run ends for any reason; OverallTransferState at that point tells which
        /// ending it was.
        /// </summary>
        internal event EventHandler TransferCompleted;

        public AdvancedTransferProcessor(DriveTransferItem[] driveTransferItems)
        {
            _driveTransferItems = driveTransferItems;
        }

        public TransferItem ActiveTransferItem
        {
            get
            {
                return _activeTransferItem;
            }

            // Detaches from the previous job before attaching to the new one, so a late event from
            // an earlier job cannot advance the sequence again; assigning the same item changes
            // nothing and raises no event.
            private set
            {
                if (_activeTransferItem != value)
                {
                    if (_activeTransferItem != null)
                    {
                        _activeTransferItem.Job.PreviewCompleted -= new EventHandler<TransferPreviewEventArgs>(this.OnJob_PreviewCompleted);
                        _activeTransferItem.Job.TransferCompleted -= new EventHandler(this.OnJob_TransferCompleted);
                    }

                    Logger.Trace("Changing active item to '{0}'", value != null ? value.ToString() : "Null");
                    _activeTransferItem = value;

                    if (_activeTransferItem != null && _activeTransferItem.Job != null)
                    {
                        _activeTransferItem.Job.PreviewCompleted += new EventHandler<TransferPreviewEventArgs>(this.OnJob_PreviewCompleted);
                        _activeTransferItem.Job.TransferCompleted += new EventHandler(this.OnJob_TransferCompleted);
                    }

                    if (ActiveTransferItemChanged != null)
                    {
                        ActiveTransferItemChanged(this, new TransferItemChangedEventArgs(value));
                    }
                }
            }
        }

        public TransferState OverallTransferState
        {
            get
            {
                return _overallTransferState;
            }

            // Raises OverallTransferStateChanged only on an actual change, so assigning the
            // current state again is silent.
            private set
            {
                if (_overallTransferState != value)
                {
                    Logger.Trace("Changing overall transfer state from {0} to {1}", _overallTransferState, value);
                    _overallTransferState = value;

                    if (OverallTransferStateChanged != null)
                    {
                        OverallTransferStateChanged(this, new TransferStateChangedEventArgs(value));
                    }
                }
            }
        }

        internal void StartTransfer(AdvancedTransferConfigViewModel advancedTransferConfig)
        {
            Logger.Info("Starting transfer of pending items");

            // Snapshot of the items selected at this moment; later selection changes do not alter
            // the running list.
            DriveTransferItem[] driveTransferItemsToTransfer = _driveTransferItems.Where(i => i.Selected).ToArray();

            // With nothing selected the state becomes NothingToTransfer and TransferCompleted is
            // raised straight away, without creating an enumerator.
            if (!driveTransferItemsToTransfer.Any())
            {
                Logger.Info("No pending items found");
                OverallTransferState = TransferState.NothingToTransfer;
                FinishTransfer();
                return;
            }

            Logger.Info("Found {0} pending items", driveTransferItemsToTransfer.Count());

            // Jobs must be prepared here because the next step reads each item's Job.
            foreach (DriveTransferItem driveTransferItem in driveTransferItemsToTransfer)
            {
                driveTransferItem.PrepareJob();
            }

            ITransferJob[] transferJobs = driveTransferItemsToTransfer.Select(i => i.Job).ToArray();

            // Update the transfer jobs with the configured options

            if (advancedTransferConfig is AdvancedUploadConfigViewModel)
            {
                string targetFilename = (advancedTransferConfig as AdvancedUploadConfigViewModel).TargetParameterFileName?.Trim();

                // A blank or whitespace-only name leaves the upload jobs unconfigured; only a
                // warning is logged and the transfer still starts.
                if (string.IsNullOrEmpty(targetFilename))
                {
                    Logger.Warn("Cannot do upload because target filename is blank");
                }
                else
                {
                    // Forces the parameter-file extension, so "setup.old" becomes "setup" with
                    // that extension and a name without any extension has it appended.
                    string targetFilenameWithCorrectExtension = System.IO.Path.ChangeExtension(
                        targetFilename, FenveZa.Files.ParameterFileExtensions.ParameterFile);

                    // Cast requires every prepared job to implement IAdvancedUploadJob, otherwise
                    // it throws InvalidCastException while this loop runs.
                    foreach (IAdvancedUploadJob job in transferJobs.Cast<IAdvancedUploadJob>())
                    {
                        job.UsesIndependentParameterFile = advancedTransferConfig.UsesIndependentParameterFiles;
                        job.TargetParameterFilename = targetFilenameWithCorrectExtension;
                    }
                }
            }
            else if (advancedTransferConfig is AdvancedDownloadConfigViewModel)
            {
                // The source parameter file is created once, and that same object is given to
                // every download job.
                FenveZa.Parameters.IParameterFile sourceParameterFile = (advancedTransferConfig as AdvancedDownloadConfigViewModel).CreateSourceParameterFile();
                PostDownloadAction postDownloadAction = (advancedTransferConfig as AdvancedDownloadConfigViewModel).PostDownloadAction;

                foreach (IAdvancedDownloadJob job in transferJobs.Cast<IAdvancedDownloadJob>())
                {
                    job.UsesIndependentParameterFile = advancedTransferConfig.UsesIndependentParameterFiles;
                    job.SourceParameterFile = sourceParameterFile;
                    job.PostDownloadAction = postDownloadAction;
                }
            }

            OverallTransferState = TransferState.InProgress;
            // Select yields a generic enumerator of TransferItem, which the array's own
            // GetEnumerator does not; it starts before the first item and StartNextPendingItem
            // moves it on.
            _transferItemEnumerator = driveTransferItemsToTransfer.Select(i => i).GetEnumerator();
            StartNextPendingItem();
        }

        /// <summary>
        /// Only marks the run as cancelling and cancels the active item; the remaining items are
        /// cancelled later, when the active job next raises PreviewCompleted or TransferCompleted.
        /// </summary>
        internal void CancelTransfer()
        {
            Logger.Info("Cancelling all remaining transfers");
            OverallTransferState = TransferState.CancellationInProgress;

            if (ActiveTransferItem != null)
            {
                ActiveTransferItem.CancelTransfer();
            }
        }

        /// <summary>
        /// Advances to the next selected item and starts its preview. When the selection is
        /// exhausted, the state becomes Completed and TransferCompleted is raised; if the
        /// enumerator is already null, only TransferCompleted is raised.
        /// </summary>
        private void StartNextPendingItem()
        {
            Logger.Debug("Starting next pending item");

            if (_transferItemEnumerator != null)
            {
                // Get the current transfer item
                TransferItem transferItem = _transferItemEnumerator.Current;

                if (transferItem != null && transferItem.TransferState == TransferState.InProgress)
                {
                    Logger.Warn("Starting next item while current item is still active");
                }

                // Move to the next transfer item
                _transferItemEnumerator.MoveNext();

                // The end of the selection is detected by Current being null after MoveNext, and
                // that null also detaches the last job's events.
                ActiveTransferItem = _transferItemEnumerator.Current;

                if (ActiveTransferItem != null)
                {
                    // Each item begins with a preview; its real transfer starts only in
                    // OnJob_PreviewCompleted.
                    ActiveTransferItem.StartPreview();
                }
                else
                {
                    Logger.Info("Finished transferring all selected items");
                    OverallTransferState = TransferState.Completed;
                    _transferItemEnumerator = null;
                    FinishTransfer();
                }
            }
            else
            {
                FinishTransfer();
            }
        }

        /// <summary>
        /// After a preview, a pending cancellation cancels all remaining items, an item left
        /// ReadyForTransfer starts its real transfer, and any other state skips to the next item.
        /// If StartTransfer returns false the item is skipped too, so one job that fails to start
        /// does not stop the run.
        /// </summary>
        private void OnJob_PreviewCompleted(object sender, TransferPreviewEventArgs e)
        {
            if (OverallTransferState == TransferState.CancellationInProgress)
            {
                CancelRemainingItems();
            }
            else if (ActiveTransferItem.TransferState == TransferState.ReadyForTransfer)
            {
                if (!ActiveTransferItem.StartTransfer())
                {
                    Logger.Warn("Failed to start job so starting next one");
                    StartNextPendingItem();
                }
            }
            else
            {
                StartNextPendingItem();
            }
        }

        /// <summary>
        /// A job that ended Cancelled stops the whole run by cancelling the remaining items; any
        /// other ending moves on to the next item.
        /// </summary>
        private void OnJob_TransferCompleted(object sender, EventArgs e)
        {
            if (ActiveTransferItem.TransferState == TransferState.Cancelled)
            {
                CancelRemainingItems();
            }
            else
            {
                StartNextPendingItem();
            }
        }

        /// <summary>
        /// Cancels every item after the active one, sets the state to Cancelled and drops the
        /// enumerator so later job events find no run; TransferCompleted is raised even when
        /// nothing was left to cancel.
        /// </summary>
        private void CancelRemainingItems()
        {
            if (_transferItemEnumerator != null)
            {
                Logger.Info("Cancelling remaining items");

                // The logic means we lose the item that's currently active so that we can just iterate over the rest of the
                // enumerator to cancel them. _transferItemEnumerator.Current would go to the next one anyway.

                while (_transferItemEnumerator.MoveNext())
                {
                    _transferItemEnumerator.Current.CancelTransfer();
                }

                OverallTransferState = TransferState.Cancelled;
                _transferItemEnumerator = null;

                Logger.Info("Finished cancelling remaining items");
            }

            FinishTransfer();
        }

        /// <summary>
        /// The single place that raises TransferCompleted, shared by every ending path.
        /// </summary>
        private void FinishTransfer()
        {
            if (TransferCompleted != null)
            {
                TransferCompleted(this, new EventArgs());
            }
        }
    }
}
