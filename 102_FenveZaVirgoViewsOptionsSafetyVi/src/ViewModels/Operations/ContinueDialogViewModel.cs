/*
 * Asks the user whether to continue past a step, reusing the parent dialog's safety manager and
 * subtitle. Either answer becomes DialogResult and closes the dialog, but "yes" can only be chosen
 * while the parent reports no communications failure.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Remoting.Messaging;
using System.Windows;

using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Virgo.Views.Options.SafetyViews.State;

using NLog;

namespace FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Operations
{
    /// <summary>
    /// Dialog for getting confirmation that the user wishes to continue past a specific point in the decision tree wizard.
    /// </summary>
    public class ContinueDialogViewModel : DialogViewModel
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        internal ContinueDialogViewModel(DialogViewModel parentDialog)
            : base(parentDialog.SafetyManager)
        {
            _parentDialog = parentDialog;

            this.Subtitle = parentDialog.Subtitle;

            this.AnswerContinueCommand = new DelegateCommand<bool>(this.AnswerContinue, this.CanAnswerContinue);
        }

        public DelegateCommand<bool> AnswerContinueCommand { get; }

        private readonly DialogViewModel _parentDialog;

        private bool CanAnswerContinue(bool answer)
        {
            // For example, while the parent has a failure, CanAnswerContinue(false) is true and
            // CanAnswerContinue(true) is false, so only "no" stays enabled.
            return !answer || !this._parentDialog.HasCommsFailure;
        }

        private void AnswerContinue(bool answer)
        {
            Logger.Debug("Wishes to continue: {0}", answer);

            this.DialogResult = answer;
            this.CloseDialog();
        }
    }
}
