/*
 * Exposes the current autotune process by delegating to a process factory that it builds from the
 * view host and settings provider. It forwards the factory's Process change notices as its own, so
 * views bound to the coordinator refresh whenever the factory reports a new process.
 */
using System.ComponentModel;
using FenveZa.Connect.Extensions;
using FenveZa.SDK.Extensions.Controls.Autotune.Processes;
using FenveZa.SDK.Extensions.Controls.Autotune.Processes.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Coordinators
{
    public class AutotuneCoordinator : BindableBase, IAutotuneCoordinator
    {
        private readonly IProcessFactory _processFactory;

        public AutotuneCoordinator(IConnectViewHost3 connectViewHost, ISettingsProvider settingsProvider)
        {
            _processFactory = new ProcessFactory(connectViewHost, settingsProvider);
            // Subscribed through the weak event manager, and only for the Process property.
            PropertyChangedEventManager.AddHandler(_processFactory, ProcessFactoryOnPropertyChanged,
                nameof(IProcessFactory.Process));
        }

        public IProcess Process => _processFactory.Process;

        private void ProcessFactoryOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(Process));
        }
    }
}
