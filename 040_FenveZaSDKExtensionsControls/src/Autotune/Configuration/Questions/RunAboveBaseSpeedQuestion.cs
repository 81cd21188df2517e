/*
 * Asks whether the motor runs above base speed and swaps the disclaimer text to suit the answer.
 * The constructor builds the yes (1) and no (0) answers and listens for SelectedAnswer changes.
 * The handler picks the disclaimer and raises the Disclaimer change notice, because that property
 * is backed by a field that the base class does not track.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FenveZa.SDK.Extensions.Controls.Autotune.DataModel;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;
using FenveZa.Common.Utils.MVVM.Commands;
using System.ComponentModel;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Configuration.Questions
{
    /// <summary>
    /// Are you rotating the motor above base speed?
    /// Yes (selection control type is 1)
    /// No (selection control type is 0)
    /// </summary>
    public sealed class RunAboveBaseSpeedQuestion : QuestionModel
    {
        public RunAboveBaseSpeedQuestion()
        {
            Answers = new ObservableCollection<AnswerSelectionDataModel>(GenerateAnswers());
            PropertyChangedEventManager.AddHandler(this, SelectedAnswerOnPropertyChanged,
                nameof(SelectedAnswer));
        }

        public override string Name => "RunAboveBaseSpeed";

        public override string Question => SR.RunAboveBaseSpeedQuestion_Question;

        public override ObservableCollection<AnswerSelectionDataModel> Answers { get; }

        /// <summary>
        /// Starts null, not the base default of an empty string, and stays null until an answer is
        /// selected.
        /// </summary>
        private string _disclaimer;

        public override string Disclaimer => _disclaimer;

        private List<AnswerSelectionDataModel> GenerateAnswers()
        {
            var results = new List<AnswerSelectionDataModel>();

            var yesModel = new AnswerSelectionDataModel(SR.Yes, Name, 1L);
            yesModel.CommandChecked = new DelegateCommand(() => Selected(yesModel));
            yesModel.CommandUnchecked = new DelegateCommand(() => Unselected(yesModel));
            results.Add(yesModel);

            var noModel = new AnswerSelectionDataModel(SR.No, Name, 0L);
            noModel.CommandChecked = new DelegateCommand(() => Selected(noModel));
            noModel.CommandUnchecked = new DelegateCommand(() => Unselected(noModel));
            results.Add(noModel);

            return results;
        }

        private void SelectedAnswerOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Yes shows the above-base-speed disclaimer and no shows the power factor reminder.
            // Any other control type leaves the previous text in place.
            switch (SelectedAnswer.SelectionControlType)
            {
                case 1L:
                    _disclaimer = SR.RunAboveBaseSpeedQuestion_Disclaimer;
                    break;
                case 0L:
                    _disclaimer = SR.QuestionDisclaimer_EnsurePowerFactorEntered;
                    break;
            }

            // Raised on every selection change, even when the text stays the same, so bindings
            // always reread it.
            RaisePropertyChanged(nameof(Disclaimer));
        }
    }
}
