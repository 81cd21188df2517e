/*
 * Contract for one workspace. It opens views by view id or by view info, for a context object with
 * optional arguments. It adds, activates, closes and counts views, and addresses single views by
 * GUID. It also hosts tool windows keyed by string identifier and lists panels in order. Most
 * operations report their outcome as a bool. Events report the active view changing and changed,
 * views added, closing and closed.
 */
#region Using Directives

using FenveZa.Services.UI.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

#endregion

namespace FenveZa.Services.UI.Workspace
{
    public interface IWorkspaceManager
    {
        #region View Management

        bool OpenView(string viewId, object context, IDictionary<string, object> args = null);
        bool OpenView(IViewInfo viewInfo, object context, IDictionary<string, object> args = null);
        bool AddView(IView view);

        bool CloseView(Guid viewGuid);
        bool CloseAllViewsForObject(object associatedObject);
        bool CloseAllViewsByViewId(string viewId, object associatedObject);
        /// <summary>
        /// This is the only close method that takes a ViewClosingReason; CloseView,
        /// CloseAllViewsForObject and CloseAllViewsByViewId pass none.
        /// </summary>
        bool CloseViews(IView[] views, ViewClosingReason reason);

        bool ActivateView(Guid viewGuid);

        /// <summary>
        /// Uses WPF's WindowState, so a view's window can be set to normal, minimized or maximized.
        /// </summary>
        bool SetViewWindowState(Guid viewGuid, WindowState windowState);

        IView GetView(Guid viewGuid);
        string GetWindowTitle(IView view);

        int NumberOfViews { get; }
        int NumberOfViewsForObject(object obj);

        IViewManager ViewManager { get; }
        IView ActiveView { get; }
        ObservableCollection<IView> Views { get; }

        event EventHandler<ViewChangingEventArgs> ActiveViewChanging;
        event EventHandler<ViewEventArgs> ActiveViewChanged;
        event EventHandler<ViewEventArgs> ViewAdded;
        event EventHandler ViewClosed;
        event EventHandler<ViewClosingEventArgs> ViewClosing;

        #endregion

        #region ToolWindows

        void AddToolWindow(string toolWindowIdentifier, DockLocation dockLocation, object content);
        /// <summary>
        /// dockPosition places the new tool window against the one named by relativeTo, for example
        /// Tabbed to share its space.
        /// </summary>
        void AddToolWindow(string toolWindowIdentifier,
                           DockLocation dockLocation,
                           object content,
                           DockPosition dockPosition,
                           string relativeTo);
        bool ActivateToolWindow(string toolWindowIdentifier, bool setFocus);

        bool CloseToolWindow(string toolWindowIdentifier);
        bool ToggleToolWindowVisibility(string toolWindowIdentifier);
        bool IsToolWindowOpen(string toolWindowIdentifier);

        IEnumerable<ToolWindowInfo> ToolWindows { get; }

        #endregion

        #region Panel Management

        IEnumerable<IPanel> OrderedPanels { get; }

        #endregion

        #region Initialise

        void Initialise();
        object WorkspaceView { get; }

        #endregion
    }
}
