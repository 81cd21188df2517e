using FenveZa.Devices;
using FenveZa.Setup.Workspaces.DriveSetup;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.Views
{
    internal class ActiveToolProvider : Setup.Views.IActiveToolInfoProvider
    {
        // This adds the ability for the Drive Setup Tools to hook into the legacy Project Workspace.

        private static Services.UI.Workspace.IWorkspaceManager WorkspaceManager { get; } =
            Core.IoC.GetInstance<Services.UI.Workspace.IWorkspaceManager>("Virgo.Activity.Project.WorkspaceManager");

        public Setup.Tools.IToolInfo ActiveTool
        {
            get
            {
                // Returns null whenever the workspace manager, its active view or that view's info
                // is missing, or the active view is not a drive setup view.
                return WorkspaceManager?.ActiveView?.ViewInfo is DriveSetupViewInfo info ? info.ToolInfo : null;
            }
        }
    }
}
