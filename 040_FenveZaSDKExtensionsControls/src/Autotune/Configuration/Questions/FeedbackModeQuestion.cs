/*
 * Asks whether the drive runs with feedback or sensorless and offers two answers, with selection
 * control types 0 and 1. Initialise reads the cached device parameter and preselects the matching
 * answer. Each answer's commands route checks and unchecks through the base class's selection
 * methods.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FenveZa.Connect.Extensions;
using FenveZa.SDK.Extensions.Controls.Autotune.DataModel;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;
using FenveZa.Common.Utils.MVVM.Commands;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Configuration.Questions
{
	public sealed class FeedbackModeQuestion : QuestionModel
	{
		private readonly IConnectViewHost3 _connectViewHost;

		public FeedbackModeQuestion(ISettingsProvider settingsProvider,
			IConnectViewHost3 connectViewHost)
		{
			_connectViewHost = connectViewHost;
			Answers = new ObservableCollection<AnswerSelectionDataModel>(GenerateAnswers());
		}

		public override void Initialise()
		{
			var feedbackParameter = _connectViewHost.CachedParameters.Parameter("RfcFbckMode");
			// Only the parity of the parameter value matters. An even value such as 4 maps to 0
			// (feedback) and an odd value such as 3 maps to 1 (sensorless). The result is always 0
			// or 1 and both answers exist, so First always finds a match.
			var feedback = feedbackParameter.GetValue().AsInt%2 == 0
				? 0
				: 1;
			var previousSelectedAnswer =
				Answers.First(a => a.SelectionControlType == feedback);
			Selected(previousSelectedAnswer);
		}

		public override string Name => "RfcFeedbackMode";

		public override string Question => SR.FeedbackModeQuestion_Question;

		public override ObservableCollection<AnswerSelectionDataModel> Answers { get; }

		private List<AnswerSelectionDataModel> GenerateAnswers()
		{
			var results = new List<AnswerSelectionDataModel>();

			var yesModel = new AnswerSelectionDataModel(SR.Feedback, Name, 0L);
			yesModel.CommandChecked = new DelegateCommand(() => Selected(yesModel));
			yesModel.CommandUnchecked = new DelegateCommand(() => Unselected(yesModel));
			results.Add(yesModel);

			var noModel = new AnswerSelectionDataModel(SR.Sensorless, Name, 1L);
			noModel.CommandChecked = new DelegateCommand(() => Selected(noModel));
			noModel.CommandUnchecked = new DelegateCommand(() => Unselected(noModel));
			results.Add(noModel);

			return results;
		}
	}
}
