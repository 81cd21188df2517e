/*
 * A change-notifying multiple-choice question with title, description and help ids. The selected
 * value is a long, the same type as the keys of the offered items.
 */
namespace RENLEZA.Aoi.ViewModels.Content
{
	using System.Collections.Generic;
	using System.ComponentModel;
	using RENLEZA.Aoi.Helpers;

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
