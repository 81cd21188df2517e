/*
 * Presents a StartStep by forwarding the step's triggered conditions, ordered question models and
 * accept command, and re-raises question changes under the view model's QuestionModels name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using FenveZa.SDK.Extensions.Controls.Autotune.Conditions;
using FenveZa.SDK.Extensions.Controls.Autotune.Steps;
using FenveZa.SDK.Extensions.Controls.Autotune.Strings;
using FenveZa.SDK.Extensions.Controls.Autotune.Configuration.Questions;

namespace FenveZa.SDK.Extensions.Controls.Autotune.ViewModels
{
    public class StartStepViewModel : StepViewModelBase, IStepViewModel, INotifyPropertyChanged
    {
        private readonly StartStep _step;

        public StartStepViewModel(StartStep step) : base(step)
        {
            _step = step;
            StepName = SR.StartStepViewModel_StepName;
            // The filter is the string "Questions", so only that property's changes reach the
            // handler; this subscription does not relay changes to the condition properties.
            System.ComponentModel.PropertyChangedEventManager.AddHandler(step, StepOnPropertyChanged, nameof(step.Questions));
        }

        public bool HasTriggeredCondition => _step.HasTriggeredCondition;
        public IEnumerable<ICondition> TriggeredConditions => _step.TriggeredConditions;
        public IOrderedEnumerable<IQuestionModel> QuestionModels => _step.Questions;
        public ICommand AcceptConfigurationCommand => _step.AcceptConfigurationCommand;

        private void StepOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Raised under a different name because the view exposes the step's Questions as
            // QuestionModels.
            RaisePropertyChanged(nameof(QuestionModels));
        }
    }
}
