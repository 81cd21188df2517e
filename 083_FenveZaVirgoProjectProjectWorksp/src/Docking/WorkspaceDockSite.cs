#region Usings
using System.Windows;
using QuaneniaSoftware.Windows.Controls.Docking;
#endregion

namespace FenveZa.Virgo.Project.ProjectWorkspace.Docking
{
    /// <summary>
    /// Dock site whose floating windows can still run commands bound on the main window.
    /// </summary>
    public class WorkspaceDockSite : DockSite
    {
        protected override void InitializeFloatingWindow(Window window)
        {
            Window mainWindow = Application.Current?.MainWindow;
            if (mainWindow != null)
            {
                // Add the main window bindings on the floating window as floating windows aren't a logical child of MainWindow.
                window.CommandBindings.AddRange(mainWindow.CommandBindings);
            }

            // Bindings are copied before base setup, so they are already there when the floating
            // window is initialised.
            base.InitializeFloatingWindow(window);
        }
    }
}
