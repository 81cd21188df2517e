/*
 * Defines a layout host contract that lists the LayoutCommandId values it supports, runs one of
 * them and announces when that list changes.
 */
#region

using System.Collections.Generic;

#endregion

namespace FenveZa.ActivityShell.Contracts.UI.Layout
{
    public enum LayoutCommandId
    {
        CloseActiveView,
        Minimize,
        Restore,
    }

    public delegate void SupportedLayoutCommandsChangedDelegate();

    public interface IConfigurableLayoutHandler
    {
        IEnumerable<LayoutCommandId> SupportedLayoutCommands { get; }

        bool ExecuteLayoutCommand(LayoutCommandId command);

        event SupportedLayoutCommandsChangedDelegate SupportedLayoutCommandsChanged;

        /// <summary>
        /// Lets outside callers fire the changed event, because a C# event can only be invoked
        /// inside the class that implements it.
        /// </summary>
        void RaiseSupportedLayoutCommandsChanged();
    }
}
