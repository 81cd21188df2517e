/*
 * Read-only view of a step's name and its current and last flags.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.ViewModels
{
    using System.ComponentModel;

    public interface IStepViewModel : INotifyPropertyChanged
    {
        bool IsCurrent { get; }
        bool IsLast { get; }
        string StepName { get; }
    }
}
