/*
 * Observable ordered set of steps with a current step and an applicability flag, prepared by
 * Initialise.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Processes
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using Steps;

    public interface IProcess : INotifyPropertyChanged
    {
        void Initialise();
        IStep CurrentStep { get; }
        IEnumerable<IStep> Steps { get; }
        bool IsApplicable { get; }
    }
}
