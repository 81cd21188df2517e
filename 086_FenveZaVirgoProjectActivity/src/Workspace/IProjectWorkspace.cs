/*
 * Extends the workspace manager to find an open view for a device and view info, with optional
 * arguments, and to open a drive's initial views, with flags for project opening and for optional
 * views.
 */
using System.Collections.Generic;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;

namespace FenveZa.Virgo.ProjectActivity.Workspace
{
    public interface IProjectWorkspace : IWorkspaceManager
    {
        #region IWorkspaceManager Implementation

        IView FindOpenViewForDevice(IViewInfo viewInfo, IDevice device, IDictionary<string, object> args = null);

        void OpenInitialViewsForDrive(IDrive drive, bool projectOpening = false, bool includeOptional = false);

        #endregion
    }
}
