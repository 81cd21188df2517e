/*
 * Offers a forward-or-reverse choice and keeps the last answer as a device setting. The two
 * answers carry SelectionControlType 1 and 2. Initialise reselects the stored value, and each
 * SelectedAnswer change writes it back under DirectionSettingKey.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Connect.Extensions;
using FenveZa.SDK.Extensions.Controls.Autotune.DataModel;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ExtensionMethods;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Configuration.Questions
{
	public sealed class DirectionQuestion : QuestionModel
    {
        private static readonly string DirectionSettingKey = "D233D4E8-8CFD-40FC-B9F4-4FBD2233623D";

        private readonly ISettingsProvider _settingsProvider;

        public DirectionQuestion(ISettingsProvider settingsProvider)
        {
            this._settingsProvider = settingsProvider;

            Answers = new ObservableCollection<AnswerSelectionDataModel>(GenerateAnswers());
            // The question subscribes to its own SelectedAnswer, so the choice is stored whenever
            // that property changes.
            PropertyChangedEventManager.AddHandler(this, SelectedAnswerOnPropertyChanged, "SelectedAnswer");
        }

        public override void Initialise()
        {
            base.Initialise();
            // Here 0 is not an answer value, so it marks that nothing is stored. A stored 2, for
            // example, finds the Reverse answer and reselects it.
            int defaultValue = 0;
            var settingsValue = _settingsProvider.ReadDeviceSetting(DirectionSettingKey, defaultValue);
            if (settingsValue != defaultValue)
            {
                var result = Answers.FirstOrDefault(a => a.SelectionControlType == settingsValue);
                Selected(result);
            }
        }
        public override string Name
        {
	        get { return "Direction"; }
        }

        public override string Question
        {
            get { return SR.DirectionQuestion_Question; }
        }

        

		public override ObservableCollection<AnswerSelectionDataModel> Answers { get; }

        private List<AnswerSelectionDataModel> GenerateAnswers()
        {
            // Value 1 maps to Forward and any other value to Reverse. The OrderBy keeps the
            // answers in 1, 2 order.
            var elements = new List<long> { 1, 2 };

            return elements.Select(x =>
        {
            var label = (x == 1) ? SR.Forward : SR.Reverse;
            var model = new AnswerSelectionDataModel(label, "Direction", x);

            // Each command captures its own model, so checking an answer passes exactly that
            // answer to Selected.
            model.CommandChecked = new DelegateCommand(() => { Selected(model); });
            model.CommandUnchecked = new DelegateCommand(() => { Unselected(model); });
            return model;
        }).OrderBy(q => q.SelectionControlType).ToList();
        }

        private void SelectedAnswerOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The value is stored as text, and Initialise reads it back with an int default.
            _settingsProvider.WriteDeviceSetting(DirectionSettingKey, SelectedAnswer.SelectionControlType.ToString());
        }
    }
}
