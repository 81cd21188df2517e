/*
 * Internal observable factory that exposes a single process.
 */
namespace FenveZa.SDK.Extensions.Controls.Autotune.Processes.Factories
{
    using System.ComponentModel;

    internal interface IProcessFactory : INotifyPropertyChanged
    {
        IProcess Process { get; }
    }
}
