/*
 * Models a multiple choice question with title, description and question text, items as long-keyed
 * nullable pairs and the chosen long value. It raises property changes and carries separate
 * context help for the title and the question.
 */
using System.Collections.Generic;
using System.ComponentModel;
using RENLEZA.Aoi.ContextHelp;
using RENLEZA.Aoi.Helpers;

namespace RENLEZA.Aoi.Models.Content
{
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
