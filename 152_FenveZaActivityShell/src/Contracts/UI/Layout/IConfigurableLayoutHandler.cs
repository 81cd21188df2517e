/*
 * Callers read SupportedLayoutCommands, run one through ExecuteLayoutCommand and listen for
 * SupportedLayoutCommandsChanged when the supported set shifts.
 */
using System.Collections.Generic;

namespace FenveZa.ActivityShell.Contracts.UI.Layout
{
    public delegate void SupportedLayoutCommandsChangedDelegate();

    public enum LayoutCommandId
    {
        CloseActiveView,
        Minimize,
        Restore,
    }

    public interface IConfigurableLayoutHandler
    {
        IEnumerable<LayoutCommandId> SupportedLayoutCommands { get; }

        /// <summary>
        /// Returns a bool telling the caller whether the command was carried out.
        /// </summary>
        bool ExecuteLayoutCommand(LayoutCommandId command);

        event SupportedLayoutCommandsChangedDelegate SupportedLayoutCommandsChanged;

        void RaiseSupportedLayoutCommandsChanged();
    }
}
