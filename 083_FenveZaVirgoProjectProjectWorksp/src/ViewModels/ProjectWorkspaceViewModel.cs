using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.Project.ProjectWorkspace.Views;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Virgo.ProjectActivity.Workspace;
using QuaneniaSoftware.Windows.Controls.Docking;

namespace FenveZa.Virgo.Project.ProjectWorkspace.ViewModels
{
    /// <summary>
    /// The project activity's workspace: opens the views as document tabs and the panels as tool windows.
    /// </summary>
    [Export("Virgo.Activity.Project.WorkspaceManager", typeof(IWorkspaceManager))]
    [Export(typeof(ProjectWorkspaceViewModel))]
    [Export(typeof(IProjectWorkspace))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProjectWorkspaceViewModel : ViewModelBase, IProjectWorkspace
    {
        #region Fields

        [Import("Virgo.Activity.Project.ViewManager")]
#pragma warning disable 649
        private IViewManager _viewManager;

        [ImportMany("Workspace.Project.Helper", typeof(IWorkspaceHelper))]
        private IEnumerable<IWorkspaceHelper> _helpers;

        [ImportMany(typeof(IPanel))]
        private IEnumerable<Lazy<IPanel, IWorkspacePanelMetadataView>> _panels;
#pragma warning restore 649

        private readonly Dictionary<string, TabItem> _toolWindows = new Dictionary<string, TabItem>();
        private ProjectWorkspaceView _view;
        private IView _activeView;

        #endregion

        #region Events

        public event EventHandler<ViewChangingEventArgs> ActiveViewChanging;
        public event EventHandler<ViewEventArgs> ActiveViewChanged;
        public event EventHandler<ViewEventArgs> ViewAdded;
        public event EventHandler ViewClosed;
        public event EventHandler<ViewClosingEventArgs> ViewClosing;

        /// <summary>
        /// Raised once Initialise has set up the view, the panels and the helpers.
        /// </summary>
        public event EventHandler WorkspaceInitialised;

        #endregion

        #region Properties

        public ObservableCollection<IView> Views { get; } = new ObservableCollection<IView>();

        public IView ActiveView => _activeView;

        public int NumberOfViews => Views.Count;

        public IViewManager ViewManager => _viewManager;

        /// <summary>
        /// Gets the workspace's view; the workspace is initialised on first use.
        /// </summary>
        public object WorkspaceView
        {
            get
            {
                Initialise();
                return _view;
            }
        }

        public DockSite DockSite => ((ProjectWorkspaceView)WorkspaceView).DockSite;

        /// <summary>
        /// Gets the document window shown in front.
        /// </summary>
        public object ActiveDocumentWindow => _view?.Workspace.SelectedItem;

        /// <summary>
        /// Gets whether the documents are shown as tabs (true) or as windows that can be arranged (false).
        /// </summary>
        public bool IsTabbedLayout { get; private set; } = true;

        public IEnumerable<IPanel> OrderedPanels
        {
            get { return _panels.OrderBy(p => p.Metadata.LoadSequence).Select(p => p.Value); }
        }

        public IEnumerable<ToolWindowInfo> ToolWindows
        {
            get
            {
                return _toolWindows.Select(t => new ToolWindowInfo
                {
                    Identifier = t.Key,
                    DisplayName = t.Key,
                    IsLoaded = t.Value.Content != null,
                    IsOpen = t.Value.Parent != null
                });
            }
        }

        #endregion

        #region Initialise

        public void Initialise()
        {
            if (_view != null)
            {
                return;
            }

            _view = new ProjectWorkspaceView();
            _view.Workspace.SelectionChanged += OnWorkspace_SelectionChanged;

            foreach (var panel in _panels.OrderBy(p => p.Metadata.LoadSequence))
            {
                if (panel.Metadata.AlwaysInitialise || panel.Value.DockVisibility != DockVisiblity.Hide)
                {
                    panel.Value.Initialise();
                    AddToolWindow(panel.Value.Title, panel.Value.DefaultDockLocation, panel.Value.Content);
                    if (panel.Value.DockVisibility == DockVisiblity.Hide)
                    {
                        CloseToolWindow(panel.Value.Title);
                    }
                }
            }

            foreach (var helper in _helpers)
            {
                helper.Initialise(this);
            }

            WorkspaceInitialised?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Switches the documents between tabs and windows that can be cascaded or tiled.
        /// </summary>
        public void ChangeLayoutMode(bool tabbed)
        {
            IsTabbedLayout = tabbed;
            RaisePropertyChanged(nameof(IsTabbedLayout));
        }

        #endregion

        #region View Management

        public bool OpenView(string viewId, object context, IDictionary<string, object> args = null)
        {
            var viewInfo = _viewManager.GetViewInfo(viewId);
            return viewInfo != null && OpenView(viewInfo, context, args);
        }

        public bool OpenView(IViewInfo viewInfo, object context, IDictionary<string, object> args = null)
        {
            if (viewInfo == null)
            {
                return false;
            }

            var openView = viewInfo.AllowMultipleOpen ? null : FindOpenView(viewInfo, context, args);
            if (openView != null)
            {
                return ActivateView(openView.UniqueId);
            }

            // The view manager raises ViewCreated; the workspace view handler adds the new view here.
            int count = Views.Count;
            _viewManager.CreateView(viewInfo, context, args);
            return Views.Count > count;
        }

        public bool AddView(IView view)
        {
            if (view == null || _view == null || Views.Contains(view))
            {
                return false;
            }

            if (view.UniqueId == Guid.Empty)
            {
                view.UniqueId = Guid.NewGuid();
            }
            if (!view.IsInitialised)
            {
                view.Initialise();
            }

            var window = new DocumentWindow { Header = GetWindowTitle(view), Content = view, Tag = view };
            view.TitleChanged += (s, e) => window.Header = GetWindowTitle(view);
            window.Closed += (s, e) => OnViewWindowClosed(view);
            _view.DockSite.DocumentWindows.Add(window);
            Views.Add(view);
            _view.Workspace.Items.Add(window);
            ViewAdded?.Invoke(this, new ViewEventArgs(view));
            return ActivateView(view.UniqueId);
        }

        public bool CloseView(Guid viewGuid)
        {
            var view = GetView(viewGuid);
            return view != null && CloseViews(new[] { view }, ViewClosingReason.UserRequested);
        }

        public bool CloseAllViewsForObject(object associatedObject)
        {
            return CloseViews(Views.Where(v => Equals(v.AssociatedObject, associatedObject)).ToArray(), ViewClosingReason.ViewNoLongerApplicable);
        }

        public bool CloseAllViewsByViewId(string viewId, object associatedObject)
        {
            return CloseViews(Views.Where(v => GetViewId(v) == viewId && Equals(v.AssociatedObject, associatedObject)).ToArray(), ViewClosingReason.ViewNoLongerApplicable);
        }

        /// <summary>
        /// Closes the views; a view whose ViewClosing handler cancels stays open, and then false is returned.
        /// </summary>
        public bool CloseViews(IView[] views, ViewClosingReason reason)
        {
            bool allClosed = true;
            foreach (var view in views)
            {
                var closing = new ViewClosingEventArgs(reason);
                ViewClosing?.Invoke(view, closing);
                if (closing.Cancel)
                {
                    allClosed = false;
                    continue;
                }

                FindWindow(view)?.Close();
            }
            return allClosed;
        }

        public bool ActivateView(Guid viewGuid)
        {
            var window = FindWindow(GetView(viewGuid));
            if (window == null)
            {
                return false;
            }

            _view.Workspace.SelectedItem = window;
            SetActiveView((IView)window.Tag);
            return true;
        }

        /// <summary>
        /// Documents are shown as tabs: minimising leaves the view open behind the others, normal and
        /// maximised bring it to the front.
        /// </summary>
        public bool SetViewWindowState(Guid viewGuid, WindowState windowState)
        {
            if (windowState == WindowState.Minimized)
            {
                return GetView(viewGuid) != null;
            }
            return ActivateView(viewGuid);
        }

        public IView GetView(Guid viewGuid)
        {
            return Views.FirstOrDefault(v => v.UniqueId == viewGuid);
        }

        public string GetWindowTitle(IView view)
        {
            return view?.Title;
        }

        public int NumberOfViewsForObject(object obj)
        {
            return Views.Count(v => Equals(v.AssociatedObject, obj));
        }

        public IView FindOpenViewForDevice(IViewInfo viewInfo, IDevice device, IDictionary<string, object> args = null)
        {
            return FindOpenView(viewInfo, device, args);
        }

        /// <summary>
        /// Opens the drive's views that start with it (and, when asked, those it may start with).
        /// </summary>
        public void OpenInitialViewsForDrive(IDrive drive, bool projectOpening = false, bool includeOptional = false)
        {
            foreach (var viewInfo in _viewManager.GetViewInfos<IProjectWorkspaceViewInfo>(drive).ToList())
            {
                if (viewInfo.StartupOption == ViewStartup.Always
                    || viewInfo.StartupOption == ViewStartup.InitialView
                    || (includeOptional && viewInfo.StartupOption == ViewStartup.Optional))
                {
                    OpenView(viewInfo, drive);
                }
            }
        }

        #endregion

        #region ToolWindows

        public void AddToolWindow(string toolWindowIdentifier, DockLocation dockLocation, object content)
        {
            AddToolWindow(toolWindowIdentifier, dockLocation, content, DockPosition.None, null);
        }

        public void AddToolWindow(string toolWindowIdentifier, DockLocation dockLocation, object content, DockPosition dockPosition, string relativeTo)
        {
            if (_view == null || _toolWindows.ContainsKey(toolWindowIdentifier))
            {
                return;
            }

            var toolWindow = new TabItem { Header = toolWindowIdentifier, Content = content, Tag = dockLocation };
            _toolWindows.Add(toolWindowIdentifier, toolWindow);

            // Tabbed with another tool window: shown in that window's container.
            var container = dockPosition == DockPosition.Tabbed && relativeTo != null && _toolWindows.TryGetValue(relativeTo, out var other)
                ? other.Parent as ItemsControl
                : null;
            (container ?? _view.GetContainer(dockLocation)).Items.Add(toolWindow);
        }

        public bool ActivateToolWindow(string toolWindowIdentifier, bool setFocus)
        {
            if (!_toolWindows.TryGetValue(toolWindowIdentifier, out var toolWindow))
            {
                return false;
            }

            if (toolWindow.Parent == null)
            {
                _view.GetContainer((DockLocation)toolWindow.Tag).Items.Add(toolWindow);
            }
            ((TabControl)toolWindow.Parent).SelectedItem = toolWindow;
            if (setFocus)
            {
                toolWindow.Focus();
            }
            return true;
        }

        public bool CloseToolWindow(string toolWindowIdentifier)
        {
            if (!_toolWindows.TryGetValue(toolWindowIdentifier, out var toolWindow) || toolWindow.Parent == null)
            {
                return false;
            }

            ((ItemsControl)toolWindow.Parent).Items.Remove(toolWindow);
            return true;
        }

        public bool ToggleToolWindowVisibility(string toolWindowIdentifier)
        {
            return IsToolWindowOpen(toolWindowIdentifier)
                ? CloseToolWindow(toolWindowIdentifier)
                : ActivateToolWindow(toolWindowIdentifier, false);
        }

        public bool IsToolWindowOpen(string toolWindowIdentifier)
        {
            return _toolWindows.TryGetValue(toolWindowIdentifier, out var toolWindow) && toolWindow.Parent != null;
        }

        #endregion

        #region Private

        private static string GetViewId(IView view)
        {
            return ((view as IViewHost)?.HostedView ?? view).ViewInfo?.ViewId;
        }

        private IView FindOpenView(IViewInfo viewInfo, object context, IDictionary<string, object> args)
        {
            return Views.FirstOrDefault(v => GetViewId(v) == viewInfo.ViewId && v.IsOpenFor(context, args));
        }

        private DocumentWindow FindWindow(IView view)
        {
            return view == null ? null : _view?.DockSite.DocumentWindows.FirstOrDefault(w => w.Tag == view);
        }

        /// <summary>
        /// A view's window has been closed (by the workspace or by the tab commands): the view goes.
        /// </summary>
        private void OnViewWindowClosed(IView view)
        {
            if (!Views.Remove(view))
            {
                return;
            }

            _viewManager.ReleaseView(view);
            if (view == _activeView)
            {
                SetActiveView((_view.Workspace.SelectedItem as DocumentWindow)?.Tag as IView);
            }
            ViewClosed?.Invoke(view, EventArgs.Empty);
        }

        private void OnWorkspace_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource == _view.Workspace)
            {
                SetActiveView((_view.Workspace.SelectedItem as DocumentWindow)?.Tag as IView);
            }
        }

        private void SetActiveView(IView view)
        {
            if (view == _activeView)
            {
                return;
            }

            ActiveViewChanging?.Invoke(this, new ViewChangingEventArgs(_activeView));
            _activeView = view;
            RaisePropertyChanged(nameof(ActiveView));
            ActiveViewChanged?.Invoke(this, new ViewEventArgs(view));
        }

        #endregion
    }
}
