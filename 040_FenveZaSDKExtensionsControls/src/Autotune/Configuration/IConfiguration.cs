/*
 * Observable autotune configuration: a settable type and ordered question list, plus a read-only
 * IsValid flag.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Configuration
{
    using System.ComponentModel;
    using System.Linq;
    using Questions;
    using Types;

    public interface IConfiguration : INotifyPropertyChanged
    {
        IAutotuneType Type { get; set; }
        IOrderedEnumerable<IQuestionModel> Questions { get; set; }
        bool IsValid { get; }
    }
}
