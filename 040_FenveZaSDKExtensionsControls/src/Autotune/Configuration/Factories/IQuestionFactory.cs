/*
 * Internal observable source of ordered question models, with an applicability flag and an
 * Initialize step.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Configuration.Factories
{
    using System.ComponentModel;
    using System.Linq;
    using Questions;

    internal interface IQuestionFactory : INotifyPropertyChanged
    {
        bool IsApplicable { get; }
        void Initialize();
        IOrderedEnumerable<IQuestionModel> Questions { get; }
    }
}
