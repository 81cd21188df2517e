using FenveZa.ActivityShell.Application.Objects;
using FenveZa.Connect.Extensions;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.GuidedSetup.Shared.GuidedSetup
{
    /// <summary>
    /// Contract specification for Connect views that support hosting GuidedSetup SDK views.
    /// </summary>
    public interface IConnectView : ISelectionProvider, IConnectViewService, IConnectViewParameters
    {
        /// <summary>
        /// Gets the settings
        /// </summary>
        ISettingsProvider Settings { get; }

        /// <summary>
        /// Gets the device
        /// </summary>
        IConnectDevice Device { get; }

        /// <summary>
        /// Gets the command manager
        /// </summary>
        IConnectCommandManager CommandManager { get; }
    }
}
