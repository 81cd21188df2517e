/*
 * Runs a list of child transfer jobs one after another and reports them as a single job. Start
 * moves to Running and calls NextJob. NextJob advances _activeJobNumber, makes the next child the
 * ActiveJob (hooking its events) and starts it. The child's TransferCompleted event calls back
 * into ActiveJobTransferCompleted, which either stops the sequence or calls NextJob again. Finish
 * runs once the index passes the end, a cancel is pending, a failure stops the run or a child
 * fails to start. It folds the children's results into Result, StatusCode and TransferResultList
 * before raising TransferCompleted.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Transfers;

namespace FenveZa.Services.Transfer.TransferManager
{
    using Parameters = FenveZa.Parameters;
    /// <summary>
    /// A compound job; aggregates multiple transfer jobs together
    /// so that they execute sequentially.
    /// </summary>
    [Export(typeof(ICompoundTransferJob))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CompoundJob : ICompoundTransferJob
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        protected ObservableCollection<ITransferJob> _jobs = new ObservableCollection<ITransferJob>();
        protected TransferState _state = TransferState.Ready;
        private ITransferJob _activeJob;
        /// <summary>
        /// Index into _jobs of the running child; it is -1 before the first because NextJob
        /// increments it before indexing.
        /// </summary>
        private int _activeJobNumber = -1;
        /// <summary>
        /// Set by FailStart, cleared by Start and read by Finish to force a Failure result.
        /// </summary>
        private bool _startFailed;
        private String _title;
        private DateTime _startTime;

        public int QueueId { get; set;}

        public ICompoundTransferJob Parent { get; set; }

        public event EventHandler<TransferJobChangedEventArgs> ActiveJobChanged;

        public event EventHandler StateChanged;

        public event EventHandler TransferCompleted;

        public event EventHandler<TransferProgressEventArgs> ProgressChanged;

        public event EventHandler<TransferPreviewEventArgs> PreviewCompleted;

        public IEnumerable<ITransferJob> Jobs => _jobs;

        public virtual String Title
        {
            // An explicit title wins; otherwise the active child's title is shown, or an empty
            // string when no child is active.
            get { return _title ?? (_activeJob == null ? String.Empty : _activeJob.Title); }
            set { _title = value; }
        }

        public virtual TransferType Type { get; set; }

        public virtual TransferDirection Direction { get; set; }

        public IDevice Device { get; set; }

        public long Size { get; set; }

        public virtual Uri ImageSource { get; set; }

        public virtual string Category { get; set; }

        public bool IsEnabled
        {
            get { return _state != TransferState.Disabled; }

            set
            {
                // Only Ready and Disabled swap; setting the flag while running, cancelling or
                // completed changes nothing.
                if (!value && _state == TransferState.Ready)
                {
                    State = TransferState.Disabled;
                }
                else if (value && _state == TransferState.Disabled)
                {
                    State = TransferState.Ready;
                }
            }
        }

        public bool StartInBackground
        {
            // All is true on an empty collection, so a compound job with no children reports true
            // for this and the two properties below.
            get { return _jobs.All(j => j.StartInBackground); }
        }

        public bool CanGoToBackground
        {
            get { return _jobs.All(j => j.CanGoToBackground); }
        }

        public bool CanCancel
        {
            get { return _jobs.All(j => j.CanCancel); }
        }

        public TransferResult Result { get; protected set; }

        public TransferResultItemList TransferResultList { get; protected set; }

        public TransferState State
        {
            get { return _state; }

            protected set
            {
                // StateChanged fires only on a real change, so assigning the current state again
                // raises nothing.
                if (_state != value)
                {
                    Logger.Trace("Changing state of '{0}' from {1} to {2}", Title, _state, value);
                    _state = value;
                    StateChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public Parameters.Values.ValueStatus StatusCode { get; protected set; }

        public TimeSpan TimeTaken { get; private set; }

        public CompoundJobFailureMode FailureMode { get; set; }

        /// <summary>
        /// Preview the job.
        /// Default implementation does nothing.
        /// </summary>
        public virtual bool Preview()
        {
            return false;
        }
        /// <summary>
        /// Starts running the jobs sequentially. This is the default behaviour
        /// and can be overridden by derivatives.
        /// </summary>
        public virtual bool Start()
        {
            // Reset acts only on a Completed job; from other non-Ready states the children are
            // started again without being reset.
            if (_state != TransferState.Ready)
            {
                Reset();
            }

            _activeJobNumber = -1;
            _startFailed = false;
            State = TransferState.Running;
            _startTime = DateTime.Now;

            // The result is NextJob's: false if there are no children or the first child fails to
            // start, true while a child is left running.
            return NextJob();
        }

        /// <summary>
        /// Cancel is only available if we are in the running or ready states.
        /// </summary>
        /// <returns>true, if we are now in the cancelling state, otherwise false.</returns>
        public virtual bool Cancel()
        {
            switch (_state)
            {
                case TransferState.Running:
                    // Cancelling the child may drive it into Cancelling, which
                    // ActiveJobStateChanged mirrors; the pending state then makes NextJob finish
                    // instead of starting the next child.
                    _activeJob?.Cancel();
                    State = TransferState.Cancelling;
                    break;

                case TransferState.FinishRunning:
                    State = TransferState.Cancelling;
                    break;

                // A job that never started goes straight to Cancelled without raising
                // TransferCompleted; any other state is left unchanged.
                case TransferState.Ready:
                    State = TransferState.Cancelled;
                    break;
            }

            return State == TransferState.Cancelling;
        }

        /// <summary>
        /// Reset the transfer job to to the ready state.
        /// </summary>
        public virtual void Reset()
        {
            // Only a Completed compound resets its children and results; a Cancelled one is left
            // as is.
            if (_state != TransferState.Completed)
            {
                return;
            }

            foreach (var job in _jobs)
            {
                job.Reset();
            }

            TimeTaken = TimeSpan.Zero;
            Result = TransferResult.None;
            TransferResultList = null;
            StatusCode = Parameters.Values.ValueStatus.NotInitialised;
            State = TransferState.Ready;
        }

        /// <summary>
        /// Add a new job to the compound job.
        /// </summary>
        public void AddJob(ITransferJob job)
        {
            // Parent is set before the job joins the list; NextJob reads _jobs.Count on every
            // step, so a job added while running is still reached.
            job.Parent = this;
            _jobs.Add(job);
        }

        /// <summary>
        /// The currently active job in the compound job operation.
        /// </summary>
        public ITransferJob ActiveJob
        {
            get
            {
                return _activeJob;
            }

            private set
            {
                if (_activeJob != value)
                {
                    ITransferJob previous = _activeJob;
                    // Handlers move from the old child to the new one, so events from a finished
                    // child no longer reach this job.
                    if (_activeJob != null)
                    {
                        _activeJob.StateChanged -= ActiveJobStateChanged;
                        _activeJob.ProgressChanged -= ActiveJobProgressChanged;
                        _activeJob.TransferCompleted -= ActiveJobTransferCompleted;
                    }

                    _activeJob = value;

                    if (_activeJob != null)
                    {
                        _activeJob.StateChanged += ActiveJobStateChanged;
                        _activeJob.ProgressChanged += ActiveJobProgressChanged;
                        _activeJob.TransferCompleted += ActiveJobTransferCompleted;
                    }

                    // Raised with the previous child, the new child and the compound's state,
                    // including when the active job becomes null at the end.
                    ActiveJobChanged?.Invoke(this,
                        new TransferJobChangedEventArgs(previous, value, State));
                }
            }
        }

        /// <summary>
        /// Whether this compound job should update the windows taskbar status.
        /// </summary>
        public bool UpdateTaskBar { get; set; }

        protected virtual void CollateResults()
        {
            // A fresh list is built each time and filled with the children's entries in job order;
            // children with no list are skipped.
            TransferResultList = new TransferResultItemList();

            foreach (ITransferJob job in _jobs)
            {
                if (job.TransferResultList != null)
                {
                    TransferResultList.AddRange(job.TransferResultList);
                }
            }
        }

        private void ActiveJobTransferCompleted(object sender, EventArgs e)
        {
            // check for errors and move on
            if (_activeJob.Result != TransferResult.Success &&
                _activeJob.Result != TransferResult.Warning)
            {
                // Warning counts as success. StopOnAnyFailure stops on any failed child;
                // StopOnFirstFailure stops only when the failing child is at index 0, and later
                // failures carry on as with IgnoreFailures.
                if (FailureMode == CompoundJobFailureMode.StopOnAnyFailure ||
                    (FailureMode == CompoundJobFailureMode.StopOnFirstFailure && _activeJobNumber == 0))
                {
                    // Example: five jobs with index 1 failing logs 5 - 1 - 1 = 3 remaining.
                    Logger.Warn("Compound job stopped due to failure of active job. {0} job(s) remained.", _jobs.Count - _activeJobNumber - 1);
                    ActiveJob = null;
                    Finish();
                    return;
                }
            }

            NextJob();
        }

        private void ActiveJobProgressChanged(object sender, TransferProgressEventArgs e)
        {
            // The child's own sender is passed on, not this compound.
            ProgressChanged?.Invoke(sender, e);
        }

        private void ActiveJobStateChanged(object sender, EventArgs e)
        {
            // Only the child's move to Cancelling is mirrored; its other state changes leave the
            // compound's state alone.
            if (ActiveJob.State == TransferState.Cancelling)
            {
                State = TransferState.Cancelling;
            }
        }

        private bool NextJob()
        {
            _activeJobNumber++;

            // Example: with two jobs the index goes 0, 1, then 2, which is past the end and
            // finishes; a pending cancel also finishes before the next child starts.
            if (_activeJobNumber >= _jobs.Count || State == TransferState.Cancelling)
            {
                ActiveJob = null;
                Finish();
            }
            else
            {
                ActiveJob = _jobs[_activeJobNumber];
                // If a child fails to start, the sequence ends here, failed (a child that ended itself
                // has been handled as it ended).
                var child = ActiveJob;
                if (!child.Start())
                {
                    // If the child completed during its own Start, its completion handler has
                    // already moved ActiveJob on, so calling FailStart here would finish a second
                    // time.
                    if (ActiveJob == child)
                    {
                        FailStart();
                    }
                    return false;
                }
            }

            // True while some child is active; false once the sequence has finished.
            return ActiveJob != null;
        }

        /// <summary>
        /// Ends a job that could not start as failed, telling whoever waits for its end.
        /// </summary>
        protected void FailStart()
        {
            _startFailed = true;
            Finish();
        }

        protected virtual void FinishPreview(PreviewResult previewResult)
        {
            Logger.Debug("Finished previewing '{0}'", Title);

            // NotApplied ends as Cancelled with an Uncertain result; Applied leaves the job Ready
            // to run, and any other outcome disables it.
            if (previewResult == PreviewResult.NotApplied)
            {
                Result = TransferResult.Uncertain;
                State = TransferState.Cancelled;
            }
            else
            {
                State = previewResult == PreviewResult.Applied ? TransferState.Ready : TransferState.Disabled;
            }

            PreviewCompleted?.Invoke(this, new TransferPreviewEventArgs(previewResult));
        }

        protected virtual void Finish()
        {
            // Children are scanned in order: the first Uncertain or Failure sets Result and
            // StatusCode and ends the scan, while a Warning is kept unless a later one wins.
            // Example: Success, Warning, Failure gives Failure; Warning, Success gives Warning.
            Result = TransferResult.Success;

            foreach (var job in _jobs)
            {
                if (job.Result == TransferResult.Uncertain || job.Result == TransferResult.Failure)
                {
                    Result = job.Result;
                    StatusCode = job.StatusCode;
                    break;
                }

                if (job.Result == TransferResult.Warning)
                {
                    Result = job.Result;
                }
            }

            // A job that could not start (or whose child could not) has failed.
            if (_startFailed && Result != TransferResult.Uncertain)
            {
                // A failed start overrides Success or Warning but keeps Uncertain.
                Result = TransferResult.Failure;
            }

            CollateResults();

            // A pending cancel ends as Cancelled and everything else as Completed; TimeTaken is
            // measured from Start.
            State = State == TransferState.Cancelling ? TransferState.Cancelled : TransferState.Completed;
            TimeTaken = DateTime.Now - _startTime;

            Logger.Info("Compound job completed. State={0}, Result={1}, TimeTaken={2}ms", State, Result, TimeTaken.TotalMilliseconds);

            TransferCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Chooses when a failed child stops the sequence, as applied in
        /// ActiveJobTransferCompleted.
        /// </summary>
        public enum CompoundJobFailureMode
        {
            StopOnAnyFailure,
            StopOnFirstFailure,
            IgnoreFailures
        }
    }
}
