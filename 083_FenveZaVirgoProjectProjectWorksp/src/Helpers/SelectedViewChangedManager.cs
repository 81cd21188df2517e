/*
 * Tracks the workspace's active view. On each change, it calls OnViewDeactivated on the previously
 * active view and OnViewActivated on the new one, for views that implement IViewEvents. Other
 * views are passed over silently.
 */
using System;
using System.ComponentModel.Composition;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;

namespace FenveZa.Virgo.Project.ProjectWorkspace.Helpers
{
    [ExportWorkspaceHelper("Workspace.Project.Helper")]
    public class SelectedViewChangedManager : IWorkspaceHelper
    {
        #region Fields
        private IView _activeWorkspaceView;
        private IWorkspaceManager _workspaceManager;
        #endregion

        #region IWorkspaceHelper Implementation
        public void Initialise(IWorkspaceManager manager)
        {
            _workspaceManager = manager;
            _workspaceManager.ActiveViewChanged += OnWorkspaceManager_ActiveViewChanged;
        }
        #endregion
        #region Private
        private void ActivateNewView(IView view)
        {
            if (view is IViewEvents viewEvents)
            {
                viewEvents.OnViewActivated();
            }
        }

        private void DeactivateOldView(IView view)
        {
            if (view is IViewEvents viewEvents)
            {
                viewEvents.OnViewDeactivated();
            }
        }

        private void OnWorkspaceManager_ActiveViewChanged(object sender, EventArgs e)
        {
            // Returns when the reported view is the one already tracked, so that view is neither
            // deactivated nor activated again.
            if (_activeWorkspaceView == _workspaceManager.ActiveView)
            {
                return;
            }

            if (_activeWorkspaceView != null)
            {
                DeactivateOldView(_activeWorkspaceView);
            }

            // Stored before activation so the next change deactivates this view. A null active
            // view is recorded too, leaving nothing to deactivate later.
            _activeWorkspaceView = _workspaceManager.ActiveView;

            if (_workspaceManager.ActiveView != null)
            {
                ActivateNewView(_workspaceManager.ActiveView);
            }
        }
        #endregion
    }
}
