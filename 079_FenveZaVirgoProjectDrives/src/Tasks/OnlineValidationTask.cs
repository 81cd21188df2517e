/*
 * Runs an online validator as a progress task, echoing each progress message it raises to the
 * progress overlay and adding a failure line when validation ends in an error. Validate blocks
 * inside DoMain with the handler attached, DoAfter reads the validator's Result, and DoCancel
 * forwards cancellation to it.
 */
using FenveZa.Core;
using FenveZa.Common.Utils.General;
using FenveZa.Virgo.ProjectActivity.Drives.Online;
using FenveZa.Virgo.ProjectActivity.Tasks;
using FenveZa.Virgo.ProjectActivity.Workspace.ViewModels;
using FenveZa.Virgo.Project.Drives.Strings;
using NLog;

namespace FenveZa.Virgo.Project.Drives.Tasks
{
    public class OnlineValidationTask : ProgressTask
    {
        private readonly IOnlineValidator _onlineValidator;

        public OnlineValidationTask(IOnlineValidator onlineValidator)
        {
            Requires.NotNull(onlineValidator, nameof(onlineValidator));

            IoC.SatisfyImports(this);

            _onlineValidator = onlineValidator;
        }

        public override string ProgressTitle
        {
            get { return OnlineValidation.Title; }
        }

        public override string ProgressSubtitle
        {
            get { return OnlineValidation.Subtitle; }
        }

        public override CompletedClosureType CompletedClosure
        {
            get { return CompletedClosureType.CompletedFocusable; }
        }

        public override void DoBefore()
        {}

        public override void DoMain()
        {
            // The handler is attached only around Validate, so messages raised outside that call
            // are not echoed.
            _onlineValidator.ProgressEvent += OnOnlineValidationProgressEvent;
            _onlineValidator.Validate();
            _onlineValidator.ProgressEvent -= OnOnlineValidationProgressEvent;
        }

        public override void DoAfter()
        {
            Logger.Info("Handling validation result: {0}", _onlineValidator.Result);

            ProgressOverlay.AppendProgressLine(string.Empty);

            // Only AbortError and DataIncompatibleError count as errors; every other result leaves
            // HasErrorMessages false.
            HasErrorMessages = _onlineValidator.Result == OnlineValidationResult.AbortError ||
                               _onlineValidator.Result == OnlineValidationResult.DataIncompatibleError;

            if (HasErrorMessages)
            {
                ProgressOverlay.AppendProgressLine(OnlineValidation.CannotTakeDriveOnline);
            }
        }

        public override void DoCancel()
        {
            _onlineValidator.Cancel();
        }

        /// <summary>
        /// Besides echoing the message, checks the overlay's cancellation after each progress
        /// event, so a cancel request can stop the work at the next event by throwing from inside
        /// the validator's event call.
        /// </summary>
        private void OnOnlineValidationProgressEvent(object sender, ProgressEventArgs e)
        {
            ProgressOverlay.AppendProgressLine(e.Message);
            ProgressOverlay.ThrowIfCancellationRequested();
        }

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    }
}
