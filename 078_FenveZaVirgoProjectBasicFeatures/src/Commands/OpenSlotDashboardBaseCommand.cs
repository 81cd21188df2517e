/*
 * Base for commands that bring up the project drive dashboard and switch it to a slot's tab. The
 * view manager and workspace manager come in through MEF imports as lazy values. The dashboard's
 * view info is looked up by id and then cached. Subclasses launch the view first and then call
 * SelectSlotTab, which acts only when that dashboard is the active workspace view.
 */
using System;
using System.ComponentModel.Composition;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;
using FenveZa.Slots;
using FenveZa.Virgo.ProjectActivity.Dashboard;
using SR = FenveZa.Virgo.Project.BasicFeatures.Strings.SR;

namespace FenveZa.Virgo.Project.BasicFeatures.Commands
{
    /// <summary>
    /// Command that navigates to the specific slots dashboard for the current drive.
    /// </summary>
    public abstract class OpenSlotDashboardBaseCommand : Command
    {
        [Import("Virgo.Activity.Project.ViewManager")]
        private Lazy<IViewManager> _viewManager;

        [Import("Virgo.Activity.Project.WorkspaceManager")]
        private Lazy<IWorkspaceManager> _workspaceManager;

        /// <summary>
        /// Holds the cached dashboard view info. A null lookup result is not cached, so the lookup
        /// runs again on the next read.
        /// </summary>
        private IViewInfo _projectHomepageViewInfo;

        protected IViewInfo ViewInfo
        {
            get
            {
                return _projectHomepageViewInfo ?? (_projectHomepageViewInfo =
                    _viewManager.Value.GetViewInfo("Virgo.Views.Common.ProjectDriveDashboard"));
            }
        }

        protected OpenSlotDashboardBaseCommand(string text, string name, Type ownerType)
            : base(text, name, ownerType)
        {
        }

        protected void SelectSlotTab(ISlot slot)
        {
            var activeView = _workspaceManager.Value.ActiveView;
            // The comparison is by ViewId, not by reference. Any active view whose id matches the
            // dashboard's counts.
            if (activeView == null || ViewInfo == null || !activeView.ViewInfo.ViewId.Equals(ViewInfo.ViewId))
            {
                return;
            }

            var dashboardHost = GetProjectDashboardHost(activeView);
            if (dashboardHost == null)
            {
                return;
            }

            dashboardHost.SelectDashboardTab(slot);
        }

        private IProjectDashboardHost GetProjectDashboardHost(IView dashboardViewHost)
        {
            if (dashboardViewHost == null)
            {
                return null;
            }

            // The dashboard content sits inside a view host. Anything that is not an IViewHost, or
            // whose hosted view is not an IProjectDashboardHost, yields null.
            var viewHost = dashboardViewHost as IViewHost;
            if (viewHost == null)
            {
                return null;
            }

            return viewHost.HostedView as IProjectDashboardHost;
        }
    }
}
