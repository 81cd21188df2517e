/*
 * Builds the project workspace's WPF layout: a dock site holding four tool-window containers, one
 * per side, followed by the document workspace. The workspace view model adds each tool window's
 * tab to the container that GetContainer picks from the tab's dock location, and stores that
 * location in the tab's Tag. ResetLayout later reads the same Tag to move any tab that has ended
 * up elsewhere back to that container.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using FenveZa.ActivityShell.UI.Layout;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.Project.ProjectWorkspace.Docking;
using QuaneniaSoftware.Windows.Controls.Docking;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Views
{
    /// <summary>
    /// The project workspace: the documents in the middle, the tool windows docked round them.
    /// </summary>
    public class ProjectWorkspaceView : UserControl, IInternalWorkspaceView, IResetableLayout
    {
        public ProjectWorkspaceView()
        {
            // The dock site is created first, because AddContainer adds each container into it.
            DockSite = new WorkspaceDockSite();
            ToolWindowsLeft = AddContainer(Dock.Left);
            ToolWindowsRight = AddContainer(Dock.Right);
            ToolWindowsTop = AddContainer(Dock.Top);
            ToolWindowsBottom = AddContainer(Dock.Bottom);
            Workspace = new Workspace();
            // The workspace is added to the dock site after the four containers, so it is the last
            // of its children.
            DockSite.Children.Add(Workspace);
            Content = DockSite;
        }

        public DockSite DockSite { get; }

        public Workspace Workspace { get; }

        public ToolWindowContainer ToolWindowsLeft { get; }

        public ToolWindowContainer ToolWindowsRight { get; }

        public ToolWindowContainer ToolWindowsTop { get; }

        public ToolWindowContainer ToolWindowsBottom { get; }

        /// <summary>
        /// Gets the container for a dock location; floating tool windows dock on the right.
        /// </summary>
        internal ToolWindowContainer GetContainer(DockLocation location)
        {
            switch (location)
            {
                case DockLocation.Left: return ToolWindowsLeft;
                case DockLocation.Top: return ToolWindowsTop;
                case DockLocation.Bottom: return ToolWindowsBottom;
                default: return ToolWindowsRight;
            }
        }

        /// <summary>
        /// Moves every open tool window back to the side it docks on by default (kept in its Tag).
        /// </summary>
        public void ResetLayout()
        {
            var containers = new[] { ToolWindowsLeft, ToolWindowsRight, ToolWindowsTop, ToolWindowsBottom };
            foreach (var container in containers)
            {
                // The items are copied to a list first, because tabs are removed from this same
                // collection inside the loop.
                foreach (var toolWindow in container.Items.OfType<TabItem>().ToList())
                {
                    // Every tab here must carry a DockLocation in its Tag, or the cast throws. For
                    // example, a tab tagged Floating that is found in the left container maps to
                    // the right one and is moved there.
                    var home = GetContainer((DockLocation)toolWindow.Tag);
                    // A tab already in its home container stays where it is.
                    if (home != container)
                    {
                        container.Items.Remove(toolWindow);
                        home.Items.Add(toolWindow);
                    }
                }
            }
        }

        private ToolWindowContainer AddContainer(Dock dock)
        {
            var container = new ToolWindowContainer();
            DockPanel.SetDock(container, dock);
            DockSite.Children.Add(container);
            return container;
        }
    }
}
