using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Services.Tasks
{
    /// <summary>
    /// The event arguments from a task progress event.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the percentage complete of the task.
        /// </summary>
        public int PercentageComplete { get; private set; }

        /// <summary>
        /// Constructs the task progress event arguments.
        /// </summary>
        /// <param name="PercentageComplete">The percentage complete of the task.</param>
        public ProgressEventArgs(int PercentageComplete)
        {
            // The value is stored exactly as given and never clamped, so a handler cannot assume
            // it lies between 0 and 100; a negative number or one above 100 reaches subscribers
            // unchanged. The private setter means it cannot be changed after construction, so one
            // instance can be passed to several handlers.
            this.PercentageComplete = PercentageComplete;
        }
    }

    /// <summary>
    /// The event arguments of the task complete event.
    /// </summary>
    public class TaskCompleteEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the completion code of the task.
        /// </summary>
        public TaskCompletionCode Code { get; private set; }

        /// <summary>
        /// Gets the message related to the cause of the task completion event.
        /// </summary>
        public String Message { get; private set; }

        /// <summary>
        /// Constructs the task complete event arguments.
        /// </summary>
        /// <param name="Code">The reason for the task complete event.</param>
        /// <param name="Message">The message related to the completion event.</param>
        public TaskCompleteEventArgs(TaskCompletionCode Code, String Message)
        {
            // The code is stored as passed. An integer cast to TaskCompletionCode that matches
            // none of the declared members is kept too, so a switch over Code should have a
            // default branch.
            this.Code = Code;
            // The message is not checked, so it may be null or empty. Handlers should test it
            // before use rather than rely on the code to imply that a message exists, even for
            // Failed or CompleteWithErrors.
            this.Message = Message;
        }
    }

    /// <summary>
    /// Defines the requirements of a task.
    /// </summary>
    public interface ITask
    {
        /// <summary>
        /// Gets the title of the task.
        /// </summary>
        String Title { get; }

        /// <summary>
        /// Gets the task description.
        /// </summary>
        String Description { get; }

        /// <summary>
        /// Determines if the task can be cancelled when started.
        /// </summary>
        bool CanCancel { get; }

        /// <summary>
        /// A flag that determines if the task reports its progress.
        /// </summary>
        bool ReportsProgress { get; }

        /// <summary>
        /// A flag that determines if the task is blocking, and only one of this type of task
        /// can be running at a time, or if it is non-blocking, and should be run on it's own thread.
        /// </summary>
        bool BlockingTask { get; }

        /// <summary>
        /// The guid ID of the task
        /// </summary>
        Guid TaskID { get; }

        /// <summary>
        /// Starts the task.
        /// </summary>
        void Start();

        /// <summary>
        /// Cancels the task.
        /// </summary>
        void Cancel();

        /// <summary>
        /// An event that is invoked if the task reports progress.
        /// </summary>
        event EventHandler<ProgressEventArgs> ReportProgress;

        /// <summary>
        /// An event that is always invoked when a task is completed. This will happen whether
        /// the success, failure, or cancellation of the task.
        /// </summary>
        event EventHandler<TaskCompleteEventArgs> TaskComplete;
    }

    /// <summary>
    /// Defines the requirements of a class that manages tasks.
    /// </summary>
    public interface ITaskManager
    {
        /// <summary>
        /// Gets all of the tasks in the task queue.
        /// </summary>
        IEnumerable<ITask> TaskQueue { get;}

        /// <summary>
        /// Gets the active task.
        /// </summary>
        ITask ActiveTask { get; }

        /// <summary>
        /// Adds a task to the task queue.
        /// </summary>
        /// <param name="Task">The task to add.</param>
        void Add(ITask Task);

        /// <summary>
        /// Removes a task from the task queue.
        /// </summary>
        /// <param name="Task">The task to remove.</param>
        void Remove(ITask Task);

        /// <summary>
        /// Removes a task from the task queue.
        /// </summary>
        /// <param name="GuidID">The GUID ID of the task to remove.</param>
        void Remove(Guid GuidID);
    }

    /// <summary>
    /// The different task complete codes.
    /// </summary>
    public enum TaskCompletionCode
    {
        /// <summary>
        /// Completion code indicating that the task completed successfully.
        /// </summary>
        Complete,

        /// <summary>
        /// Completion code indicating that the task failed.
        /// </summary>
        Failed,

        /// <summary>
        /// Completion code indicating that the task was cancelled.
        /// </summary>
        Cancelled,

        /// <summary>
        /// Complete with errors
        /// </summary>
        CompleteWithErrors
    }
}
