/*
 * Asks whether the motor is a permanent magnet synchronous motor and remembers the answer across
 * sessions through device settings. The constructor builds the yes (1) and no (0) answers and
 * subscribes to SelectedAnswer changes. Each selection, including the one restored in Initialise,
 * is written back under the same key that Initialise reads.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.SDK.Extensions.Controls.Autotune.DataModel;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.Common.Utils.MVVM.Commands;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Configuration.Questions
{
	/// <summary>
	/// Are you using a permanent magnet synchronous motor?
	/// Yes (selection control type is 1)
	/// No (selection control type is 0)
    /// </summary>
	public sealed class MotorTypeQuestion : QuestionModel
	{
		private readonly ISettingsProvider _settingsProvider;

		private static readonly string SelectedMotorTypeSettingKey =
			$"043411ED-0100-4AF9-9BC2-C19E5C9AFC50";

		public MotorTypeQuestion(ISettingsProvider settingsProvider)
		{
			_settingsProvider = settingsProvider;

			Answers = new ObservableCollection<AnswerSelectionDataModel>(GenerateAnswers());
			// The weak event manager passes on only SelectedAnswer changes, so changes to other
			// properties do not write the setting.
			PropertyChangedEventManager.AddHandler(this, SelectedAnswerOnPropertyChanged,
				nameof(SelectedAnswer));
		}

		public override void Initialise()
		{
			base.Initialise();

			// With -1 as the default, a read that yields -1 leaves no answer selected. A stored
			// value that matches neither answer, such as 5, makes FirstOrDefault return null, and
			// Selected then stores null without checking any answer.
			var defaultValue = -1;
			var savedSelectionControlType = _settingsProvider.ReadDeviceSetting(SelectedMotorTypeSettingKey,defaultValue);
			if (savedSelectionControlType != defaultValue)
			{
				var previousSelectedAnswer =
					Answers.FirstOrDefault(a => a.SelectionControlType == savedSelectionControlType);
				Selected(previousSelectedAnswer);
			}
		}

		public override string Name => "MotorType";

		public override string Question => SR.MotorTypeQuestion_Question;

		public override ObservableCollection<AnswerSelectionDataModel> Answers { get; }

		private List<AnswerSelectionDataModel> GenerateAnswers()
		{
			var results = new List<AnswerSelectionDataModel>();

			var yes = new AnswerSelectionDataModel(SR.Yes, Name, 1L);
			yes.CommandChecked = new DelegateCommand(() => Selected(yes));
			yes.CommandUnchecked = new DelegateCommand(() => Unselected(yes));
			results.Add(yes);

			var no = new AnswerSelectionDataModel(SR.No, Name, 0L);
			no.CommandChecked = new DelegateCommand(() => Selected(no));
			no.CommandUnchecked = new DelegateCommand(() => Unselected(no));
			results.Add(no);

			return results;
		}

		private void SelectedAnswerOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			//Save to local settings
			_settingsProvider.WriteDeviceSetting(
				SelectedMotorTypeSettingKey, 
				SelectedAnswer.SelectionControlType.ToString());
		}
	}
}
