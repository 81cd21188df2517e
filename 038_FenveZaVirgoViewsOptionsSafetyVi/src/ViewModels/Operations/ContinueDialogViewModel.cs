/*
 * Asks whether to carry on with a parent dialog's operation, reusing that dialog's safety manager
 * and subtitle, then closes with the answer stored as the dialog result.
 */
using FenveZa.Common.Utils.MVVM.Commands;
using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations
{
    public class ContinueDialogViewModel : DialogViewModel
    {
        internal ContinueDialogViewModel(DialogViewModel parentDialog)
            : base(parentDialog.SafetyManager)
        {
            _parentDialog = parentDialog;

            Subtitle = parentDialog.Subtitle;

            AnswerContinueCommand = new DelegateCommand<bool>(AnswerContinue, CanAnswerContinue);
        }

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly DialogViewModel _parentDialog;

        public DelegateCommand<bool> AnswerContinueCommand
        {
            get;
        }

        private bool CanAnswerContinue(bool answer)
        {
            // For example, with a comms failure CanAnswerContinue(false) is true and
            // CanAnswerContinue(true) is false; without one both are true.
            return !answer || !_parentDialog.HasCommsFailure; // Don't allow "Yes" if there is a comms failure
        }

        private void AnswerContinue(bool answer)
        {
            Logger.Debug("Wishes to continue: {0}", answer);

            // Set before closing so the answer is already in place when the dialog closes.
            DialogResult = answer;

            this.CloseDialog();
        }
    }
}
