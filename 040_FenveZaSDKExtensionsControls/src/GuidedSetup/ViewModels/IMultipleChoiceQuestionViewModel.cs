/*
 * Read-only view of a multiple-choice question in which only SelectedValue is writable; help
 * appears as plain ids instead of the model's context help objects.
 */
namespace FenveZa.SDK.Extensions.Controls.GuidedSetup.ViewModels
{
    using System.Collections.Generic;
    using System.ComponentModel;

    public interface IMultipleChoiceQuestionViewModel : INotifyPropertyChanged
    {
        string Title { get; }
        string Description { get; }
        string Question { get; }
        IEnumerable<NullableKeyValuePair<long, string>> Items { get; }
        long SelectedValue { get; set; }
        string TitleHelpId { get; }
        string QuestionHelpId { get; }
    }
}
