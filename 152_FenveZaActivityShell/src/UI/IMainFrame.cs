/*
 * Main window contract: Initialise for set-up, a Loaded event, and title refresh.
 */
using System;

namespace FenveZa.ActivityShell.UI
{
    public interface IMainFrame
    {
        void Initialise();
        event EventHandler Loaded;
        void UpdateMainTitle();
    }
}
