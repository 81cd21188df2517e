/*
 * Internal observable provider of the ordered question models for the question flow.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.QuestionFlow
{
    using System.ComponentModel;
    using System.Linq;
    using Configuration.Questions;

    internal interface IQuestionManager : INotifyPropertyChanged
    {
        IOrderedEnumerable<IQuestionModel> Questions { get; }
    }
}
