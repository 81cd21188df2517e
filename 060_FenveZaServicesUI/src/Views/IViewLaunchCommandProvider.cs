/*
 * Supplies the command that DeviceUiExtensions executes to launch a view.
 */
using System.Windows.Input;

namespace FenveZa.Services.UI.Views
{
    public interface IViewLaunchCommandProvider
    {
        ICommand LaunchCommand { get; }
    }
}
