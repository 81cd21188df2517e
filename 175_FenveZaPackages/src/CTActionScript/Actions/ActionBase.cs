using FenveZa.Connection;
using FenveZa.Packages.Progress;
using NLog;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace FenveZa.Packages.CTActionScript.Actions
{
    /// <summary>
    /// The base class of all actions to be run from an action script.
    /// </summary>
    public abstract class ActionBase
    {
        /// <summary>
        /// Name of action
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Should the action script continue even if this action fails.
        /// </summary>
        public bool ContinueOnError { get; set; }

        /// <summary>
        /// Contains the number of times an action should be retried.
        /// </summary>
        public int NumberOfRetries { get; set; }

        /// <summary>
        /// A list of PreActions to be executed before the main Action.
        /// </summary>
        public List<ActionBase> PreActions { get; set; }

        /// <summary>
        /// A list of PostActions to be executed after the main Action.
        /// </summary>
        public List<ActionBase> PostActions { get; set; }

        /// <summary>
        /// Message reported to UI as action is executing.
        /// </summary>
        public string InProgressMessage { get; set; }

        /// <summary>
        /// Allows main UI thread to cancel action while it's executing
        /// </summary>
        public CancellationToken CancellationToken { get; set; }

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Occurs when transfer progress updated.
        /// </summary>
        public event EventHandler<TransferProgressEventArgs> TransferProgressUpdated;

        /// <summary>
        /// Called to raise the TransferProgressUpdated event.
        /// </summary>
        protected virtual void OnProgressUpdated(int e)
        {
            // Relays progress with this action as sender, so progress forwarded from sub-actions
            // or file operations always looks as if it came from this action.
            TransferProgressUpdated?.Invoke(this, new TransferProgressEventArgs(e));
        }

        /// <summary>
        /// Called to raise the TransferProgressUpdated event.
        /// </summary>
        protected virtual void OnProgressUpdated(object sender, TransferProgressEventArgs e)
        {
            // The incoming sender is dropped and replaced with this action, so listeners only ever
            // see this action as the source.
            TransferProgressUpdated?.Invoke(this, e);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionBase"/> class.
        /// </summary>
        /// <param name="name">The name of the action.</param>
        /// <param name="cancellationToken">The cancellation token used to cancel the action.</param>
        /// <param name="numberOfRetries">The number of retries for the action (default value as 0).</param>
        /// <param name="continueOnError">A flag indicating whether the execution should continue after an error (default value as false).</param>
        protected ActionBase(string name, CancellationToken cancellationToken, int numberOfRetries = 0, bool continueOnError = false)
        {
            Name = name;
            NumberOfRetries = numberOfRetries;
            ContinueOnError = continueOnError;
            PreActions = new List<ActionBase>();
            PostActions = new List<ActionBase>();
            InProgressMessage = string.Empty;
            CancellationToken = cancellationToken;
        }

        /// <summary>
        /// This method will execute a provided action.
        /// This ensures any extraneous execution information is kept out of the main OnExecute().
        /// </summary>
        /// <param name="connection">Comms connection to device.</param>
        /// <param name="progress">Progress reporter for the Action UI.</param>
        /// <param name="isRetry">Whether this Execute call is a retry of a failed attempt.</param>
        /// <returns> True if action succeeds. False if the action fails.</returns>
        internal async Task<bool> Execute(IConnection connection, IProgress<ActionProgressReport> progress, bool isRetry)
        {
            // Checked before any pre-action runs, so a cancelled script does no device work at
            // all. The caller counts a cancel as a plain failure.
            if (CancellationToken.IsCancellationRequested)
            {
                return false;
            }

            // The order is pre-actions, then the main action, then post-actions. A failing
            // pre-action stops the main action and the post-actions from running.
            if (!await ExecuteSubActions(connection, progress, isRetry, PreActions))
            {
                return false;
            }

            // Only the main action's failure is logged here. A failing sub-action is reported
            // through progress instead.
            if (!await OnExecute(connection))
            {
                Logger.Info(Name + " failed to execute.");
                return false;
            }

            // Post-actions run only when the main action has succeeded.
            if (!await ExecuteSubActions(connection, progress, isRetry, PostActions))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Each sub-action gets one attempt plus NumberOfRetries more. For example, NumberOfRetries
        /// = 2 gives 3 attempts, numbered 0, 1 and 2.
        /// </summary>
        private async Task<bool> ExecuteSubActions(IConnection connection, IProgress<ActionProgressReport> progress, bool isRetry, List<ActionBase> subActions)
        {
            foreach (ActionBase subAction in subActions)
            {
                // This handler is never removed, so running the same sub-action again adds another
                // subscription and duplicates its progress events.
                subAction.TransferProgressUpdated += OnProgressUpdated;

                progress.Report(new ActionProgressReport(subAction.Name, ActionStatus.InProgress, 0, subAction));
                bool actionSuccess = false;
                int i;
                // NumberOfRetries is read again on every pass, so a sub-action that changes it
                // during a failed attempt ends its retry loop early.
                for (i = 0; i < subAction.NumberOfRetries + 1; i++)
                {
                    // Attempts after the first are reported as Retrying and run with isRetry set,
                    // so the sub-action's own sub-actions report the retry statuses.
                    if (i > 0)
                    {
                        progress.Report(new ActionProgressReport(subAction.Name, ActionStatus.Retrying, i, subAction));

                        if (await subAction.Execute(connection, progress, true))
                        {
                            progress.Report(new ActionProgressReport(subAction.Name, ActionStatus.CompleteOnRetry, i, subAction));
                            actionSuccess = true;
                            break;
                        }
                        
                    }
                    else if (await subAction.Execute(connection, progress, false))
                    {
                        progress.Report(new ActionProgressReport(subAction.Name, ActionStatus.Complete, i, subAction));
                        actionSuccess = true;
                        break;
                    }

                    // Only reached when an attempt fails, because every success leaves the loop
                    // with break.
                    progress.Report(new ActionProgressReport(subAction.Name, ActionStatus.Failed, i, subAction));
                }

                // When the sub-action keeps failing and ContinueOnError is not set, the whole
                // parent fails and any sub-actions after it are skipped.
                if (!actionSuccess && !subAction.ContinueOnError)
                {
                    progress.Report(new ActionProgressReport(subAction.Name, ActionStatus.FailedAfterRetries, subAction.NumberOfRetries, subAction));
                    return false;
                }
                else if (!actionSuccess && subAction.ContinueOnError)
                {
                    // When ContinueOnError is set, the failure is reported and the loop moves on.
                    // The report carries a null action instead of the sub-action.
                    ActionStatus status = isRetry ? ActionStatus.ContinuingOnErrorAfterRetry : ActionStatus.ContinuingOnError;
                    progress.Report(new ActionProgressReport(subAction.Name, status, subAction.NumberOfRetries, null));
                }
            }

            // An empty list counts as success.
            return true;
        }

        /// <summary>
        /// Placeholder override for executing the action.
        /// </summary>
        /// <param name="connection">Comms connection to device for wrting/retrieving parameters.</param>
        /// <returns>True if action passed.</returns>
        protected abstract Task<bool> OnExecute(IConnection connection);


    }
}
