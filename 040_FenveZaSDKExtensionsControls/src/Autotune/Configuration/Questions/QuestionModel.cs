/*
 * Base for autotune questions. Subclasses supply the name, text and answers, while the selection
 * state lives here and is exposed for binding. Selected and Unselected both store the given answer
 * as SelectedAnswer and then set or clear its IsChecked flag. A null answer only clears
 * SelectedAnswer.
 */
using FenveZa.SDK.Extensions.Controls.Autotune.DataModel;
using System.Collections.ObjectModel;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Configuration.Questions
{
	public abstract class QuestionModel : BindableBase, IQuestionModel
    {
	    public abstract string Name { get; }
	    public abstract string Question { get; }
	    public virtual string Disclaimer { get; } = "";
	    public abstract ObservableCollection<AnswerSelectionDataModel> Answers { get; }
        public virtual void Initialise(){}
        
	    private AnswerSelectionDataModel _selectedAnswer;

	    public AnswerSelectionDataModel SelectedAnswer
	    {
		    get => _selectedAnswer;
		    protected set => SetProperty(ref _selectedAnswer, value);
	    }

	    /// <summary>
	    /// Empty hooks that a question may override to act before and after an autotune run.
	    /// </summary>
	    public virtual void OnAutotuneSetup(){}
	    public virtual void OnAutotuneTeardown(){}

	    protected virtual void Selected(AnswerSelectionDataModel result)
		{
			SelectedAnswer = result;

			if (result == null)
				return;

			result.IsChecked = true;
		}

		protected virtual void Unselected(AnswerSelectionDataModel result)
		{
			SelectedAnswer = result;

			if (result == null)
				return;

			result.IsChecked = false;
		}
    }
}
