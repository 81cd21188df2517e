/*
 * Settable model of a multiple-choice question: title, description, question text, items keyed by
 * long with string captions, the selected key, and context help for the title and the question.
 */
namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.Models
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using ContextHelp;
    using ViewModels;

    public interface IMultipleChoiceQuestionModel : INotifyPropertyChanged
    {
        string Title { get; set; }
        string Description { get; set; }
        string Question { get; set; }
        IEnumerable<NullableKeyValuePair<long, string>> Items { get; set; }
        long SelectedValue { get; set; }
        IContextHelpModel TitleContextHelp { get; set; }
        IContextHelpModel QuestionContextHelp { get; set; }
    }
}
