/*
 * Reacts to project lifecycle notifications by keeping the ribbon, workspace views and selection
 * in step with the project. Creating or opening a project adds its object tabs. Closing removes
 * them, closes every view bound to the project and clears the selection. Opening also shows a
 * starting view: the drive's initial views when the project's current device is a drive, otherwise
 * the project overview command.
 */
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Devices;
using FenveZa.Virgo.ProjectActivity;
using FenveZa.Virgo.ProjectActivity.Projects.Listeners;
using FenveZa.Virgo.ProjectActivity.Workspace;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.ProjectActivity.Constants;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Helpers
{
    [Export(typeof(IProjectClosedListener))]
    [Export(typeof(IProjectCreatedListener))]
    [Export(typeof(IProjectOpenedListener))]
    public class SelectedProjectChangedManager : IProjectClosedListener, IProjectCreatedListener, IProjectOpenedListener
    {
        #region Fields

        [Import] private IRibbonManager _ribbonManager;    
        /// <summary>
        /// Named contracts select the project activity's own workspace and view managers.
        /// </summary>
        [Import("Virgo.Activity.Project.WorkspaceManager", typeof(IWorkspaceManager))] private IWorkspaceManager _workspaceManager;    
        [Import("Virgo.Activity.Project.ViewManager", typeof(IViewManager))] private IViewManager _viewManager;    
        [Import(typeof(ISelectionManager))] private ISelectionManager _selectionManager;
        [Import] private ICommandManager _commandManager;
        #endregion

        #region IProjectClosedListener Implementation
        /// <summary>
        /// Called when a project has been closed. 
        /// </summary>
        /// <param name="project">The project being closed.</param>
        public void ProjectClosed(IProject project)
        {
            _ribbonManager.RemoveObjectTabs(project);

            // After its tabs go, every view bound to this project is closed and the whole
            // selection is cleared, not only items from this project.
            _workspaceManager.CloseAllViewsForObject(project);
            _selectionManager.Clear();            
        }
        #endregion

        #region IProjectCreatedListener Implementation

        /// <summary>
        /// Called when a project has been created. 
        /// </summary>
        /// <param name="project">The project being created.</param>
        public void ProjectCreated(IProject project)
        {
            // A newly created project gets tabs only. Unlike ProjectOpened, it opens no initial
            // views.
            _ribbonManager.AddObjectTabs(project, true);
        }
        #endregion

        #region IProjectOpenedListener Implementation

        /// <summary>
        /// Called when a project has been opened. 
        /// </summary>
        /// <param name="project">The project being opened.</param>
        public void ProjectOpened(IProject project)
        {
            _ribbonManager.AddObjectTabs(project, true);
            OpenInitialDriveViews(project);
        }

        private void OpenInitialDriveViews(IProject project)
        {
            // Nothing opens unless the workspace manager also implements IProjectWorkspace.
            if (_workspaceManager is IProjectWorkspace projectWorkspace)
            {
                if (project.CurrentDevice is IDrive drive)
                {
                    projectWorkspace.OpenInitialViewsForDrive(drive, true, false);
                }
                else
                {
                    // The overview command is looked up by name and run only when it is found and
                    // CanExecute accepts a context naming the project tree and this project.
                    var openProjectOverview = _commandManager.Commands["OpenProjectOverviewCommand"];
                    var context = new CommandContext(ProjectIds.ProjectTreeCommandContext, this, project);
                    if (openProjectOverview != null && openProjectOverview.CanExecute(context))
                    {
                        openProjectOverview.Execute(context);
                    }
                }
            }
        }
        #endregion
    }
}
