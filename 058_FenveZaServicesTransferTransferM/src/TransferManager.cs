using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using NLog;

using FenveZa.Transfers;

namespace FenveZa.Services.Transfer.TransferManager
{
    /// <summary>
    /// Manage a queue of transfer operations.
    /// </summary>
    [Export(typeof(ITransferManager))]
    public class TransferManager : ITransferManager
    {
        #region "Constructor"
        /// <summary>
        /// The manager starts Idle with no active job, so the first AddJob finds an empty queue and
        /// starts that job at once.
        /// </summary>
        public TransferManager()
        {
            PendingJobs = new Queue<ITransferJob>();
            CompletedJobs = new List<ITransferJob>();
            _activeJob = null;
        }
        #endregion

        #region "Log object"
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        #endregion

        #region "Member variables"

        /// <summary>
        /// Queue locking object
        /// </summary>
        private readonly object _queueLock = new object();

        /// <summary>
        /// list of jobs waiting to be run
        /// </summary>
        protected Queue<ITransferJob> PendingJobs;

        /// <summary>
        /// list of jobs that have completed
        /// </summary>
        protected List<ITransferJob> CompletedJobs;

        /// <summary>
        /// the currently executing job
        /// </summary>
        private ITransferJob _activeJob;

        /// <summary>
        /// current state of TransferManager
        /// </summary>
        private TransferManagerState _state = TransferManagerState.Idle;

        /// <summary>
        /// next queue id
        /// </summary>
        private int _nextQueueId = 1;

        /// <summary>
        /// has the queue been paused?
        /// </summary>
        private bool _paused;

        /// <summary>
        /// should we cancel all current jobs?
        /// </summary>
        private bool _cancel;
        #endregion


        #region "Private methods"

        /// <summary>
        /// Executes the next job in the queue.
        /// </summary>
        protected void NextJob()
        {
            // This stays null when the queue is empty or being cancelled, which sends the manager
            // to Idle below.
            ITransferJob nextJob = null;

            // While paused, the finished job stays as ActiveJob and is not moved to the completed
            // list.
            if (_paused)
            {
                State = TransferManagerState.Paused;
            }
            else
            {
                lock (_queueLock)
                {
                    // Add the current job, if there is one, to the list of completed jobs.
                    if (_activeJob != null && RetainCompletedJobs)
                    {
                        CompletedJobs.Add(_activeJob);
                    }

                    // A cancel empties the whole pending queue in one step and clears the flag, so
                    // the next AddJob runs normally.
                    if (_cancel)
                    {
                        //clear the queue and break
                        PendingJobs.Clear();
                        _cancel = false;
                    }
                    // Get the next job, if there is one.
                    else if (PendingJobs.Count > 0)
                    {
                        nextJob = PendingJobs.Dequeue();
                    }
                }

                // Start it off.
                if (nextJob != null)
                {
                    // ActiveJob is set while State still holds its old value. Listeners to
                    // ActiveJobChanged therefore see the state from before Running.
                    ActiveJob = nextJob;

                    State = TransferManagerState.Running;

                    // Start runs outside the lock. A job that completes inside Start re-enters
                    // NextJob through TransferCompleted without deadlocking. A job that could not
                    // start raises no completion, so the queue moves on from it here.
                    if (!nextJob.Start() && _activeJob == nextJob)
                    {
                        NextJob();
                    }
                }
                else
                {
                    // Nothing more to do.
                    ActiveJob = null;
                    // Setting ActiveJob to null first unhooks the finished job's TransferCompleted
                    // handler.
                    State = TransferManagerState.Idle;
                }
            }
        }


        /// <summary>
        /// Generates and keeps track of the next queue id
        /// Wraps to 1 on reaching the maximum value of an int
        /// </summary>
        protected int NextQueueId
        {
            get 
            {
                // The counter starts at 1 and is pre-incremented, so the first id is 2. When the
                // counter reaches Int32.MaxValue it is set back to 1, and the next id is 2 again.
                // The value 1 is never handed out.
                if (_nextQueueId == Int32.MaxValue)
                    _nextQueueId = 1;

                // Callers read this inside _queueLock, which keeps concurrent adds from getting
                // the same id.
                return ++_nextQueueId;
            }
        }

        /// <summary>
        /// Event handler method for the active job finishing.
        /// Ask for, and then start the next job going.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void ActiveJobTransferCompleted(object sender, EventArgs e)
        {
            // This runs on whatever thread raised the job's completion event.
            NextJob();
        }
        #endregion
        #region ITransferManager Members

        /// <summary>
        /// Adds a transfer job to the queue.
        /// </summary>
        /// <param name="job">Transfer job to be queued.</param>
        /// <returns>The id of this transfer job in the queue list</returns>
        public int AddJob(ITransferJob job)
        {
            bool startJob;

            lock (_queueLock)
            {
                // Get the start job flag.
                startJob = PendingJobs.Count == 0 && _activeJob == null;

                // enqueue the new job.
                job.QueueId = NextQueueId;
                PendingJobs.Enqueue(job);
            }

            // If this is the only job in the queue, get the TransferManager to execute it
            if (startJob)
            {
                // NextJob is called outside the lock because it takes _queueLock itself and may
                // start the job.
                NextJob();
            }

            // The id is read back from the job after the lock is released.
            return job.QueueId;
        }

        /// <summary>
        /// Adds a job to the queue without starting it.
        /// </summary>
        /// <param name="job">The job to add to the job queue.</param>
        public int EnqueueJob(ITransferJob job)
        {
            // The job gets an id and a queue position but does not run until Kick, Resume or a
            // later job completion.
            lock (_queueLock)
            {
                job.QueueId = NextQueueId;
                PendingJobs.Enqueue(job);
            }
            return job.QueueId;
        }

        /// <summary>
        /// Kicks off the processing on the queue in the event that there are jobs pending but the manager is idle 
        /// </summary>
        public void Kick()
        {
            // Nothing happens while a job is active, because its completion already pulls the next
            // job.
            if (_activeJob == null)
                NextJob();
        }

        /// <summary>
        /// Pauses the queue.
        /// </summary>
        public void Pause()
        {
            // This takes effect only at the next job boundary. The running job is not interrupted.
            _paused = true;
        }

        /// <summary>
        /// Resumes a paused queue
        /// </summary>
        public void Resume()
        {
            if (_paused)
            {
                _paused = false;
                bool jobFinished = State == TransferManagerState.Paused;

                // State is set to Running even when Kick then finds nothing to run. In that case
                // NextJob moves it to Idle.
                State = TransferManagerState.Running;

                if (jobFinished)
                    NextJob();
                else
                    Kick();
            }
        }


        /// <summary>
        /// Cancels all remaining jobs (that haven't started) in the queue.
        /// </summary>
        public void CancelAllJobs()
        {
            // With a job active, the flag is read at the next job boundary, where the pending
            // queue is cleared; with none, the queue is cleared here.
            _cancel = true;
            // The active job is asked to cancel. Its completion then drives NextJob, which sees
            // the flag.
            if (_activeJob != null)
                _activeJob.Cancel();
            else
            {
                lock (_queueLock)
                {
                    PendingJobs.Clear();
                    _cancel = false;
                }
            }
        }

        /// <summary>
        /// Clears the list of completed jobs
        /// </summary>
        public void ClearCompletedJobs()
        {
            // This runs without _queueLock, while NextJob adds to the same list under it.
            CompletedJobs.Clear();
        }

        /// <summary>
        /// Gets the currently active job
        /// </summary>
        public ITransferJob ActiveJob 
        {
            get
            {
                return _activeJob;
            }
            private set
            {
                // Assigning the same job twice raises no event and subscribes no second handler.
                if (_activeJob != value)
                {
                    ITransferJob oldJob = _activeJob;

                    // The old job is unhooked before the new one is hooked, so a late completion
                    // from the old job cannot trigger NextJob.
                    if (_activeJob != null)
                        _activeJob.TransferCompleted -= ActiveJobTransferCompleted;
                    _activeJob = value;
                    if (_activeJob != null)
                        _activeJob.TransferCompleted += ActiveJobTransferCompleted;

                    // oldJob is captured before the swap so that the event can report both jobs.
                    ActiveJobChanged?.Invoke(this, new TransferJobChangedEventArgs(oldJob, _activeJob, State));
                }
            }
        }

        /// <summary>
        /// Get the pending transfer queue length.
        /// </summary>
        public int NumberOfJobsQueued 
        {
            get 
            {
                // The count is read without the lock, so it is only a snapshot.
                return PendingJobs.Count;
            } 
        }

        /// <summary>
        /// Occurs when the active job changes.
        /// </summary>
        public event EventHandler<TransferJobChangedEventArgs> ActiveJobChanged;

        /// <summary>
        /// Indicates if completed jobs are retained in the queue.
        /// </summary>
        public bool RetainCompletedJobs { get; set; }

        /// <summary>
        /// Gets or sets the state.
        /// </summary>
        /// <value>The state.</value>
        public TransferManagerState State
        {
            get
            {
                return _state;
            }

            private set
            {
                // StateChanged is raised only on a real change. Repeated sets to the same value
                // are silent.
                if (_state != value)
                {
                    _state = value;
                    StateChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets all jobs.
        /// </summary>
        /// <value>The jobs.</value>
        public IEnumerable<ITransferJob> Jobs
        {
            get
            {
                // A copy is built under the lock, so callers can enumerate it while the queue
                // keeps changing.
                var allJobs = new List<ITransferJob>();
                lock (_queueLock)
                {
                    // The order is completed jobs, then the active job, then pending jobs in run
                    // order.
                    allJobs.AddRange(CompletedJobs);

                    if (_activeJob != null)
                        allJobs.Add(_activeJob);

                    allJobs.AddRange(PendingJobs);
                }

                return allJobs;
            }
        }


        /// <summary>
        /// Gets the ITransferJob by Queue Id in the queue, if it exist, return null otherwise.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        public ITransferJob GetJobByQueueId(int id)
        {
            // Only the active job and the pending jobs are searched. A completed job's id returns
            // null.
            lock (_queueLock)
            {
                // look for the job being processed
                if (_activeJob != null && _activeJob.QueueId == id)
                {
                    return _activeJob;
                }

                // look for the job in the pending queue
                foreach (ITransferJob job in PendingJobs)
                {
                    if (job.QueueId == id)
                    {
                        return job;
                    }
                }
            }

            // An unknown id returns null rather than throwing.
            return null;
        }

        /// <summary>
        /// Occurs when the state changes.
        /// </summary>
        public event EventHandler<EventArgs> StateChanged;

        #endregion
    }
}
