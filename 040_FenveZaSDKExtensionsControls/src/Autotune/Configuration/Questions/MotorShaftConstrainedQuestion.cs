using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.SDK.Extensions.Controls.Autotune.DataModel;
using FenveZa.SDK.Extensions.Controls.Autotune.Parameters;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Parameters.Values;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Configuration.Questions
{
	/// <summary>
	/// Are you able to turn the motor shaft?
	/// Yes (selection control type is 1)
	/// No (selection control type is 0)
	/// The selection is written to <code>MinimalMovementPhasingTestMode</code> during autotune and reverted afterwards.
	/// </summary>
	public sealed class MotorShaftConstrainedQuestion : QuestionModel
	{
		//Load shaft constraint setting from local settings
		private static readonly string MotorShaftConstrainedSettingKey =
			$"35795043-F2BB-4F86-8E27-808634C075DE";

		private readonly ISettingsProvider _settingsProvider;
		private readonly IConnectViewHost3 _connectViewHost;
		private RevertibleParameter _parameter;

		public MotorShaftConstrainedQuestion(ISettingsProvider settingsProvider, IConnectViewHost3 connectViewHost)
		{
			_settingsProvider = settingsProvider;
			_connectViewHost = connectViewHost;
			Answers = new ObservableCollection<AnswerSelectionDataModel>(GenerateAnswers());
			PropertyChangedEventManager.AddHandler(this, SelectedAnswerOnPropertyChanged,
					nameof(SelectedAnswer));
		}

		/// <summary>
		/// Load motor shaft constraint flag from locol settings. This takes place after construct and before rendering takes place.
		/// </summary>
		public override void Initialise()
		{
			base.Initialise();

			// -1 marks "nothing saved" since neither answer uses it; a saved 1 or 0 restores that
			// answer.
			var defaultValue = -1;
			var savedSelectionControlType = _settingsProvider.ReadDeviceSetting(MotorShaftConstrainedSettingKey, defaultValue);
			if (savedSelectionControlType != defaultValue)
			{
				// A saved value matching no answer gives null, which Selected accepts and leaves
				// nothing checked.
				var previousSelectedAnswer =
					Answers.FirstOrDefault(a => a.SelectionControlType == savedSelectionControlType);
				// Selecting here also triggers the handler below, which writes the same value
				// straight back to the device setting.
				Selected(previousSelectedAnswer);
			}
		}

		public override string Name => "ConstrainedByBrake";

		public override string Question => SR.MotorShaftConstrainedQuestion_Question;

		public override ObservableCollection<AnswerSelectionDataModel> Answers { get; }

		/// <summary>
		/// Wraps the drive parameter so teardown can undo it, then writes the chosen 1 or 0 into
		/// it. Needs an answer selected first.
		/// </summary>
		public override void OnAutotuneSetup()
		{
			_parameter = new RevertibleParameter("MinimalMovementPhasingTestMode", _connectViewHost);

			var value = new PValue(SelectedAnswer.SelectionControlType);
			_parameter?.Parameter.SetValue(value);
		}

		/// <summary>
		/// Only valid after setup has created the parameter; calling it first would dereference
		/// null.
		/// </summary>
		public override void OnAutotuneTeardown()
		{
			_parameter.Undo();
		}

		private List<AnswerSelectionDataModel> GenerateAnswers()
		{
			var results = new List<AnswerSelectionDataModel>();

			var freeModel = new AnswerSelectionDataModel(SR.Yes, Name, 1L);
			freeModel.CommandChecked = new DelegateCommand(() => Selected(freeModel));
			freeModel.CommandUnchecked = new DelegateCommand(() => Unselected(freeModel));
			results.Add(freeModel);

			var noModel = new AnswerSelectionDataModel(SR.No, Name, 0L);
			noModel.CommandChecked = new DelegateCommand(() => Selected(noModel));
			noModel.CommandUnchecked = new DelegateCommand(() => Unselected(noModel));
			results.Add(noModel);

			return results;
		}

		/// <summary>
		/// Saves the choice per device as text, e.g. "1" for Yes, which Initialise reads back as a
		/// number.
		/// </summary>
		private void SelectedAnswerOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			//Save selection of shaft constraint (or not) to local settings
			_settingsProvider.WriteDeviceSetting(
				MotorShaftConstrainedSettingKey,
				SelectedAnswer.SelectionControlType.ToString());
		}
	}
}
