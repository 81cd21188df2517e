/*
 * Declares the welcome page coordinator, which exposes a single reset command and change
 * notification.
 */
using System.ComponentModel;
using System.Windows.Input;
using FenveZa.GuidedSetup.Shared.Coordinators;

namespace FenveZa.GuidedSetup.FastStart.Coordinators
{
    public interface IWelcomePageSetupCoordinator : ICoordinator, INotifyPropertyChanged
    {
        ICommand ResetCommand { get; }
    }
}
