using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Services.UI.Workspace;
using FenveZa.Virgo.Project.ProjectWorkspace.Views;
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

        [Import]
        private ISelectionManager _selectionManager;
#pragma warning restore 649

        // Keyed by identifier: a panel's InternalName, which the ribbon's toggles, the properties command and help name.
        private readonly Dictionary<string, ToolWindow> _toolWindows = new Dictionary<string, ToolWindow>();
        // The WPF view (a ProjectWorkspaceView), held untyped so the workspace's state is kept apart from the WPF that shows it.
        private object _view;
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
        public object ActiveDocumentWindow => (_view as ProjectWorkspaceView)?.Workspace.SelectedItem;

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
                    DisplayName = t.Value.Header,
                    Image = t.Value.Panel?.ImageUri,
                    IsLoaded = t.Value.Content != null,
                    IsOpen = t.Value.IsOpen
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

            CreateView();

            // Every panel has a tool window under its InternalName and is initialised now, before a project opens (018's
            // hidden monitoring strip follows the projects opened after it is made). IPanel2 panels ask to be shown or hidden
            // themselves.
            foreach (var panel in _panels.OrderBy(p => p.Metadata.LoadSequence))
            {
                var toolWindow = ToolWindowFor(panel.Value.InternalName);
                Load(toolWindow);
                if (panel.Value.DockVisibility != DockVisiblity.Hide)
                {
                    ActivateToolWindow(panel.Value.InternalName, false);
                }
                if (panel.Value is IPanel2 panel2)
                {
                    panel2.OpenPanel += (s, e) => ActivateToolWindow(panel2.InternalName, false);
                    panel2.ClosePanel += (s, e) => CloseToolWindow(panel2.InternalName);
                }
            }

            foreach (var helper in _helpers)
            {
                helper.Initialise(this);
            }

            WorkspaceInitialised?.Invoke(this, EventArgs.Empty);
        }

        private void CreateView()
        {
            var view = new ProjectWorkspaceView();
            _view = view;
            // The documents' selection (a handler of WPF's signature kept off this class, which Mono must load without WPF).
            view.Workspace.SelectionChanged += (s, e) =>
            {
                if (e.OriginalSource == view.Workspace)
                {
                    OnDocumentSelected();
                }
            };
            foreach (var toolWindow in _toolWindows.Values.Where(t => t.IsOpen))
            {
                Show(toolWindow, false);
            }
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
            ((ProjectWorkspaceView)_view).DockSite.DocumentWindows.Add(window);
            Views.Add(view);
            ((ProjectWorkspaceView)_view).Workspace.Items.Add(window);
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

                ((DocumentWindow)FindWindow(view))?.Close();
            }
            return allClosed;
        }

        public bool ActivateView(Guid viewGuid)
        {
            var window = (DocumentWindow)FindWindow(GetView(viewGuid));
            if (window == null)
            {
                return false;
            }

            ((ProjectWorkspaceView)_view).Workspace.SelectedItem = window;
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
        /// Opens the drive's initial view, the one its tree (079) marks as such (086's InitialViewHelper), if any.
        /// </summary>
        public void OpenInitialViewsForDrive(IDrive drive, bool projectOpening = false, bool includeOptional = false)
        {
            OpenView(InitialViewHelper.SeekInitialViewFromDrive(drive), drive);
        }

        #endregion

        #region ToolWindows

        public void AddToolWindow(string toolWindowIdentifier, DockLocation dockLocation, object content)
        {
            AddToolWindow(toolWindowIdentifier, dockLocation, content, DockPosition.None, null);
        }

        public void AddToolWindow(string toolWindowIdentifier, DockLocation dockLocation, object content, DockPosition dockPosition, string relativeTo)
        {
            if (_toolWindows.ContainsKey(toolWindowIdentifier))
            {
                return;
            }

            var toolWindow = new ToolWindow { Header = toolWindowIdentifier, Location = dockLocation, Content = content, TabbedWith = dockPosition == DockPosition.Tabbed ? relativeTo : null };
            _toolWindows.Add(toolWindowIdentifier, toolWindow);
            ActivateToolWindow(toolWindowIdentifier, false);
        }

        /// <summary>
        /// Shows the tool window in front; a panel's window is made, and the panel initialised, the first time.
        /// </summary>
        public bool ActivateToolWindow(string toolWindowIdentifier, bool setFocus)
        {
            var toolWindow = ToolWindowFor(toolWindowIdentifier);
            if (toolWindow == null)
            {
                return false;
            }

            toolWindow.IsOpen = true;
            if (_view != null)
            {
                Show(toolWindow, setFocus);
            }
            return true;
        }

        public bool CloseToolWindow(string toolWindowIdentifier)
        {
            if (!_toolWindows.TryGetValue(toolWindowIdentifier, out var toolWindow) || !toolWindow.IsOpen)
            {
                return false;
            }

            toolWindow.IsOpen = false;
            if (toolWindow.Tab != null)
            {
                Hide(toolWindow);
            }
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
            return _toolWindows.TryGetValue(toolWindowIdentifier, out var toolWindow) && toolWindow.IsOpen;
        }

        /// <summary>
        /// The tool window of that identifier; for a panel's InternalName, the panel's window is added (not yet loaded)
        /// the first time it is asked for, and takes the panel's title and content as they change (017's custom-view
        /// panel and 018's drive setup panel set theirs after their window is made, then ask to open).
        /// </summary>
        private ToolWindow ToolWindowFor(string toolWindowIdentifier)
        {
            if (_toolWindows.TryGetValue(toolWindowIdentifier, out var toolWindow))
            {
                return toolWindow;
            }

            var panel = _panels.Select(p => p.Value).FirstOrDefault(p => p.InternalName == toolWindowIdentifier);
            if (panel == null)
            {
                return null;
            }

            toolWindow = new ToolWindow { Header = panel.Title, Location = panel.DefaultDockLocation, Panel = panel };
            _toolWindows.Add(toolWindowIdentifier, toolWindow);
            if (panel is INotifyPropertyChanged notifying)
            {
                notifying.PropertyChanged += (s, e) => Refresh(toolWindow);
            }
            return toolWindow;
        }

        /// <summary>
        /// The panel's title and content as they are now; a window already shown takes its content as well (one not yet
        /// shown takes it when it is loaded).
        /// </summary>
        private static void Refresh(ToolWindow toolWindow)
        {
            toolWindow.Header = toolWindow.Panel.Title;
            if (toolWindow.Tab != null)
            {
                toolWindow.Content = toolWindow.Panel.Content;
                RefreshTab(toolWindow);
            }
        }

        /// <summary>
        /// A panel is initialised before its content is shown (IPanel's contract), once.
        /// </summary>
        private static void Load(ToolWindow toolWindow)
        {
            if (toolWindow.Panel != null && toolWindow.Content == null)
            {
                toolWindow.Panel.Initialise();
                toolWindow.Content = toolWindow.Panel.Content;
            }
        }

        private void Show(ToolWindow toolWindow, bool setFocus)
        {
            Load(toolWindow);
            var tab = toolWindow.Tab as TabItem;
            if (tab == null)
            {
                tab = new TabItem { Header = toolWindow.Header, Content = toolWindow.Content, Tag = toolWindow.Location };
                toolWindow.Tab = tab;
            }

            if (tab.Parent == null)
            {
                // Tabbed with another tool window: shown in that window's container.
                var container = toolWindow.TabbedWith != null && _toolWindows.TryGetValue(toolWindow.TabbedWith, out var other)
                    ? (other.Tab as TabItem)?.Parent as ItemsControl
                    : null;
                (container ?? ((ProjectWorkspaceView)_view).GetContainer(toolWindow.Location)).Items.Add(tab);
            }
            ((TabControl)tab.Parent).SelectedItem = tab;
            if (setFocus)
            {
                tab.Focus();
            }
        }

        private static void RefreshTab(ToolWindow toolWindow)
        {
            var tab = (TabItem)toolWindow.Tab;
            tab.Header = toolWindow.Header;
            tab.Content = toolWindow.Content;
        }

        private static void Hide(ToolWindow toolWindow)
        {
            var tab = (TabItem)toolWindow.Tab;
            (tab.Parent as ItemsControl)?.Items.Remove(tab);
        }

        /// <summary>
        /// A tool window: what it shows, where it docks, and whether it is open (its tab is the view's, once shown).
        /// </summary>
        private sealed class ToolWindow
        {
            public string Header;
            public DockLocation Location;
            public object Content;
            public IPanel Panel;
            public string TabbedWith;
            public bool IsOpen;
            public object Tab;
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

        private object FindWindow(IView view)
        {
            return view == null ? null : (_view as ProjectWorkspaceView)?.DockSite.DocumentWindows.FirstOrDefault(w => w.Tag == view);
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
                OnDocumentSelected();
            }
            ViewClosed?.Invoke(view, EventArgs.Empty);
        }

        private void OnDocumentSelected()
        {
            SetActiveView((((ProjectWorkspaceView)_view).Workspace.SelectedItem as DocumentWindow)?.Tag as IView);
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
            // The selection follows the view brought to the front: a host's (125) is its hosted view's.
            _selectionManager.Refresh(view as ISelectionProvider ?? (view as IDelegatingSelectionProvider)?.SelectionProvider);
        }

        #endregion
    }
}
