/*
 * Observable holder that exposes the autotune process it coordinates.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Coordinators
{
    using System.ComponentModel;
    using Processes;

    public interface IAutotuneCoordinator : INotifyPropertyChanged
    {
        IProcess Process { get; }
    }
}
