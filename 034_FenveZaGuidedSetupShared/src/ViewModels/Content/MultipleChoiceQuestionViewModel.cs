/*
 * Holds one multiple-choice question for a setup page: its texts, its choices and the chosen
 * value. Every value is copied once from the nested Builder, and its Build is the only way to
 * create one because the constructor is private. Afterwards only SelectedValue changes, and it
 * tells bindings through PropertyChanged.
 */
using System.Collections.Generic;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ContextHelp;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels;

namespace FenveZa.GuidedSetup.Shared.ViewModels.Content
{
    public sealed class MultipleChoiceQuestionViewModel : BindableBase, IMultipleChoiceQuestionViewModel
    {
        private long _selectedValue;

        private MultipleChoiceQuestionViewModel(Builder builder)
        {
            Title = builder.Title;
            Description = builder.Description;
            Question = builder.Question;
            Items = builder.Items;
            SelectedValue = builder.SelectedValue;
            // Without a prefix the id is used alone, and it is null when no help model is given;
            // with prefix "A" and id "B" the result is "A_B".
            TitleHelpId = string.IsNullOrEmpty(builder.TitleContextHelp?.ContextHelpPrefix)
                ? builder.TitleContextHelp?.ContextHelpId
                : builder.TitleContextHelp?.ContextHelpPrefix + "_" + builder.TitleContextHelp?.ContextHelpId;

            QuestionHelpId = string.IsNullOrEmpty(builder.QuestionContextHelp?.ContextHelpPrefix)
                ? builder.QuestionContextHelp?.ContextHelpId
                : builder.QuestionContextHelp?.ContextHelpPrefix + "_" + builder.QuestionContextHelp.ContextHelpId;
        }

        public string Title { get; }

        public string Description { get; }

        public string Question { get; }

        public IEnumerable<NullableKeyValuePair<long, string>> Items { get; }

        public long SelectedValue
        {
            get => _selectedValue;
            set
            {
                // Setting the same value again raises no PropertyChanged; this also holds for the
                // constructor's first assignment, where a builder value of 0 matches the field's
                // default.
                if (Equals(_selectedValue, value))
                {
                    return;
                }

                _selectedValue = value;
                RaisePropertyChanged();
            }
        }

        public string TitleHelpId { get; }

        public string QuestionHelpId { get; }

        /// <summary>
        /// Settable bag of the question's values; any property left unset stays null, or 0 for
        /// SelectedValue.
        /// </summary>
        public class Builder
        {
            public string Title { get; set; }

            public string Description { get; set; }

            public string Question { get; set; }

            public IEnumerable<NullableKeyValuePair<long, string>> Items { get; set; }

            public long SelectedValue { get; set; }

            public IContextHelpModel TitleContextHelp { get; set; }

            public IContextHelpModel QuestionContextHelp { get; set; }

            public IMultipleChoiceQuestionViewModel Build()
            {
                return new MultipleChoiceQuestionViewModel(this);
            }
        }

    }
}
