/*
 * One step of a process: Initialize prepares it, and Activate and Deactivate switch it on and off.
 * It reports status, outcome state, current and last flags, and a view model.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Steps
{
    using System.ComponentModel;
    using Enums;
    using ViewModels;

    public interface IStep : INotifyPropertyChanged
    {
        void Initialize();
        StepStatus Status { get; }
        StepState State { get; }
        void Activate();
        void Deactivate();
        bool IsCurrent { get; set; }
        bool IsLast { get; set; }
        IStepViewModel ViewModel { get; }
    }
}
