/*
 * Bundles a connected view: selection, view opening and view parameters from its base interfaces,
 * plus settings, the connected device and the command manager.
 */
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Views;

namespace RENLEZA.Aoi.GuidedSetup
{
    public interface IConnectView : ISelectionProvider, IOpenViewService, IConnectViewParameters
    {
        ISettingsProvider Settings { get; }
        IConnectDevice Device { get; }
        IConnectCommandManager CommandManager { get; }
    }
}
