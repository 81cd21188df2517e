/*
 * Asks whether the motor is unloaded and free to turn, keeps the answer as a device setting, and
 * sets a disclaimer in one case. Yes carries SelectionControlType 1 and No carries 0. Initialise
 * reselects a stored answer. Each SelectedAnswer change recomputes Disclaimer, raises its change
 * notice and writes the answer back under FreeToTurnSettingKey.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Connect.Extensions;
using FenveZa.Devices;
using FenveZa.SDK.Extensions.Controls.Autotune.DataModel;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Configuration.Questions
{
    public sealed class MotorUnloadedQuestion : QuestionModel
    {
        private static readonly string FreeToTurnSettingKey = "E6A5CE84-0CCB-425C-8BCA-D46324E6BBD8";

        private readonly ISettingsProvider _settingsProvider;

        private readonly IConnectViewHost3 _connectViewHost;

        /// <summary>
        /// Backing field for Disclaimer. It is null until the first answer, then holds either the
        /// power-factor text or an empty string.
        /// </summary>
        private string _disclaimer;
        public MotorUnloadedQuestion(ISettingsProvider settingsProvider, IConnectViewHost3 connectViewHost)
        {
            _settingsProvider = settingsProvider;
            _connectViewHost = connectViewHost;
            Answers = new ObservableCollection<AnswerSelectionDataModel>(GenerateAnswers());
            // This subscription to its own SelectedAnswer drives both the disclaimer and the
            // stored setting.
            PropertyChangedEventManager.AddHandler(this, SelectedAnswerOnPropertyChanged, nameof(SelectedAnswer));
        }


        public override void Initialise()
        {
            base.Initialise();
            // Here -1 marks that nothing is stored, because 0 is the valid No answer, unlike in
            // DirectionQuestion where 0 can serve. A stored 0 reselects No.
            int defaultValue = -1;
			var settingsValue = _settingsProvider.ReadDeviceSetting(FreeToTurnSettingKey, defaultValue);

			if (settingsValue != defaultValue)
			{
                var result = Answers.FirstOrDefault(a => a.SelectionControlType == settingsValue);
			    Selected(result);
			}
        }

		public override string Name
		{
			get { return "FreeToTurn"; }
		}
		public override string Question
        {
            get { return "Is the motor unloaded and able to rotate freely?"; }
        }

        public override ObservableCollection<AnswerSelectionDataModel> Answers { get; }

        public override string Disclaimer
        {
            get { return _disclaimer; }
        }
        private List<AnswerSelectionDataModel> GenerateAnswers()
        {
            List<AnswerSelectionDataModel> toReturn = new List<AnswerSelectionDataModel>();
            // Yes is listed before No, and the values 1 and 0 are what the factory's handlers
            // branch on.
            var yesModel = new AnswerSelectionDataModel(SR.Yes, "FreeToTurn", 1L);
            yesModel.CommandChecked = new DelegateCommand(() =>
            {
                Selected(yesModel);
            });

            yesModel.CommandUnchecked = new DelegateCommand(() =>
            {
                Unselected(yesModel);
            });

            toReturn.Add(yesModel);

            var noModel = new AnswerSelectionDataModel(SR.No, "FreeToTurn", 0L);
            noModel.CommandChecked = new DelegateCommand(() =>
            {
                Selected(noModel);
            });

            noModel.CommandUnchecked = new DelegateCommand(() =>
            {
                Unselected(noModel);
            });

            toReturn.Add(noModel);

            return toReturn;
        }

        private void SelectedAnswerOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only device Mode 1 with answer No (0) shows the power-factor reminder. Mode 2 with
            // No, for example, clears the disclaimer to an empty string.
            if (_connectViewHost.Device.Mode.Value == 1L && SelectedAnswer.SelectionControlType == 0L)
            {
                _disclaimer = SR.QuestionDisclaimer_EnsurePowerFactorEntered;
            }
            else
            {
                _disclaimer = "";
            }
            // Disclaimer has no setter, so the change must be announced by hand for bindings to
            // refresh.
            RaisePropertyChanged("Disclaimer");
			_settingsProvider.WriteDeviceSetting(FreeToTurnSettingKey, SelectedAnswer.SelectionControlType.ToString());

		}
    }
}
