/*
 * Observable question with answer options, a selected answer and a disclaimer. Initialise prepares
 * it, and OnAutotuneSetup and OnAutotuneTeardown are hooks called around autotune setup and
 * teardown.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Configuration.Questions
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using DataModel;

    public interface IQuestionModel : INotifyPropertyChanged
    {
        void Initialise();
        string Question { get; }
        ObservableCollection<AnswerSelectionDataModel> Answers { get; }
        AnswerSelectionDataModel SelectedAnswer { get; }
        string Disclaimer { get; }
        void OnAutotuneSetup();
        void OnAutotuneTeardown();
    }
}
