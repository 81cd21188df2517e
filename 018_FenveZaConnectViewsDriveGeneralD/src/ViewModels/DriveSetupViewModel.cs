using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.ActivityShell.UI.Ribbon;
using FenveZa.Common.Devices;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Setup.Telemetry;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Options;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.DriveConfiguration;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.Scope;
using FenveZa.Slots;
using FenveZa.Virgo.ProjectActivity.Drives.Events;
using FenveZa.Virgo.ProjectActivity.Drives.Online;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup.ViewModels
{
    /// <summary>
    /// ViewModel for <see cref="DriveSetupView"/>
    /// </summary>
    [ExportDriveView("Connect.Views.Common.DriveSetup"), PartCreationPolicy(CreationPolicy.NonShared)]
    internal class DriveSetupViewModel : DriveViewModelBase, IViewReceiveNavigation, IRibbonContextTabProvider
    {
        #region Constants

        /// <summary>
        /// Dictionary Key <see cref="Guid"/> of the active Tool.
        /// </summary>
        internal const string ActiveToolGuidKey = "DriveSetup.ActiveTool.Guid";

        internal static Guid SlotToolGuid = new Guid("{9AF9F3A7-74E1-4C2D-AA23-48EE49B4E5F5}");

        #endregion

        #region Fields

        [Import]
        private IRibbonItemFactory _itemFactory;

        [Import]
        private IRibbonManager _ribbonManager;

        [Import]
        private IOnlineManager _onlineManager;

        //Keep a record of all active tools. Some don't actually create the controls.
        private Dictionary<IToolInfo, IRibbonContextTabCollection> _contextTabs = new Dictionary<IToolInfo, IRibbonContextTabCollection>();

        private IWorkspaceDrive _workspaceDrive;
        private IToolInfo _activeTool;

        #endregion

        #region Root Tools Properties

        /// <summary>
        /// The tools for the active <see cref="DriveSetupViewModel"/>
        /// </summary>
        public ObservableCollection<IToolInfo> OpenTools { get; } = new ObservableCollection<IToolInfo>();

        #endregion

        #region Online/Offline

        /// <summary>
        /// Determines if the drive is online
        /// </summary>
        public bool IsOnline => ViewDevice.OnlineState == OnlineState.Online;

        #endregion

        #region Properties

        /// <summary>
        /// The currently active tool.
        /// </summary>
        public IToolInfo ActiveTool
        {
            get => _activeTool;

            set
            {
                // Re-selecting the tool already active does nothing, so no telemetry, focus change
                // or ribbon refresh happens.
                if (Equals(value, _activeTool))
                {
                    return;
                }

                // The current tool may veto the switch; when it does, the old tool stays active
                // and nothing else in the setter runs.
                if (!CanCurrentToolChange())
                {
                    Logger.Info($"ActiveTool Blocked. Current={ActiveTool?.Header} Blocked={value?.Header}");
                    return;
                }

                // With a workspace tool active the navigation is logged as a move from the old
                // header to the new one; otherwise only the new header is logged. A null header is
                // logged as "<empty>".
                var toolNameInfo = SupportsMultiViews
                                       ? $"Setup Workflow :: {(_activeTool?.Header ?? "<empty>")} To {(value?.Header ?? "<empty>")}"
                                       : $"Setup View :: {(value?.Header ?? "<empty>")}";

                //Telemetry is used to enable analysis of drive setup flows.
                using (TelemetryProvider.StartChildAction(toolNameInfo, "navigation"))
                {
                    // Runs before the field changes so unfocus and the PropertyChanged unsubscribe
                    // reach the outgoing tool.
                    OnViewDeactivated();

                    // In single view mode the outgoing tool's content is closed and cleared so
                    // only one tool's controls are kept alive. Workspace tools keep theirs so tabs
                    // can be revisited.
                    if (!SupportsMultiViews)
                    {
                        if (_activeTool?.IsToolCreated ?? false)
                        {
                            if (_activeTool?.Content is IControlOnNotify control)
                            {
                                // The close is forced and its result is ignored, because
                                // CanCurrentToolChange has already cleared the switch.
                                control.OnCloseRequested(true);

                                _activeTool.ClearTool();
                            }
                        }
                    }

                    _activeTool = value;

                    if (_activeTool != null)
                    {
                        // Tab collections are cached per tool, but BuildContextTabs returns null,
                        // so this entry is rebuilt on every activation.
                        if (!_contextTabs.ContainsKey(_activeTool) || _contextTabs[_activeTool] == null)
                        {
                            _contextTabs[_activeTool] = BuildContextTabs();
                        }

                        // The active tool's Guid is stored in Arguments so
                        // GetToolInfoFromArguments can find the same tool again on reopen or
                        // navigation.
                        Arguments[ActiveToolGuidKey] = _activeTool.Guid.ToString();
                    }

                    // Runs after the field is set, so the ribbon reads ContextTab for the new
                    // tool.
                    _ribbonManager.DisplayObjectContextTabs(this, true);

                    ContentChanged?.Invoke(this, EventArgs.Empty);
                    // Runs after the field is set, so focus, IsSelected and the Header
                    // subscription go to the new tool.
                    OnViewActivated();

                    SetTitle();

                    RaisePropertyChanged(nameof(ActiveTool));
                    // SupportsMultiViews depends on ActiveTool, so it must be raised along with
                    // it.
                    RaisePropertyChanged(nameof(SupportsMultiViews));
                }
            }
        }

        /// <summary>
        /// True when this is a collection of tools e.g. make this tab a separate view to others. Needed for slot options.
        /// </summary>
        public bool SupportsMultiViews => ActiveTool is IDriveSetupWorkspaceInfo;

        /// <summary>
        /// The <see cref="IWorkspaceDrive"/> associated with the device provided.
        /// </summary>
        public IWorkspaceDrive WorkspaceDrive
        {
            get => _workspaceDrive;
            set
            {
                if (Equals(value, _workspaceDrive))
                {
                    return;
                }

                _workspaceDrive = value;
                RaisePropertyChanged(nameof(WorkspaceDrive));
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        ///  Standard Ctor
        /// </summary>
        public DriveSetupViewModel()
        {
            Arguments = new Dictionary<string, object>();
            // Imports must be satisfied here because Initialise and OnViewClosed use
            // _onlineManager and _ribbonManager straight away.
            IoC.SatisfyImports(this);
        }

        #endregion

        #region Navigation Methods

        /// <summary>
        /// Prompts the current tool to not allow switching.
        /// </summary>
        private bool CanCurrentToolChange()
        {
            if (ActiveTool?.IsToolCreated ?? false)
            {
                if (ActiveTool?.Content is IControlOnNotify control && !control.OnCanClose())
                {
                    return control.HelpUserToAllowClose();
                }
            }

            return true;
        }

        #endregion

        #region Overrides

        /// <inheritdoc />
        /// <summary>
        /// Set up all the events and the initial tool.
        /// </summary>
        public override void Initialise()
        {
            // Subscribed before base.Initialise so an offline request during start-up is still
            // checked. OnViewClosed removes this handler.
            _onlineManager.OfflineTransitionRequested += OnOfflineTransitionRequested;

            base.Initialise();

            if (ViewInfo is DriveSetupViewInfo info && AssociatedObject is IDevice device)
            {
                device.OnlineStateChanged += OnOnlineStateChanged;

                var initialTool = info.ToolInfo;
                WorkspaceDrive = device.GetWorkspaceDrive();

                if (initialTool == null)
                {
                    // When the view info names no tool, the tool comes from Arguments, falling
                    // back to the drive configuration tool. The view info is then replaced so it
                    // carries the chosen tool.
                    initialTool = GetInitialTool();
                    //Need to recreate the view info with the tool info set
                    ViewInfo = ViewReplacementFactory.Instance.GetViewInfo(initialTool);
                }

                // In workspace mode every non-browser tool in the same category that is flagged
                // InitialTool is opened up front, ordered by Index.
                if (initialTool is IDriveSetupWorkspaceInfo && WorkspaceDrive != null)
                {
                    foreach (var tool in WorkspaceDrive.Tools.Tools.Where(t => t.ToolType != ToolType.Browser))
                    {
                        if (tool.Category == initialTool.Category)
                        {
                            if (tool is IDriveSetupWorkspaceInfo setupTool && setupTool.InitialTool)
                            {
                                InsertTool(tool);
                            }
                        }
                    }

                    var optionTool = WorkspaceDrive.Tools.FindTool(OptionsToolFactory.OptionsToolGuid);
                    if (optionTool != null)
                    {
                        foreach (var child in optionTool.Children)
                        {
                            // Each option slot's child list is watched so tools for modules fitted
                            // or removed later are added to or dropped from OpenTools.
                            // OnViewClosed removes these handlers.
                            if (child.Children is ObservableCollection<IToolInfo> obs)
                            {
                                obs.CollectionChanged += OnSlotToolInfosCollectionChanged;
                            }
                        }
                    }
                }

                // Opening can fail when the initial tool is null or the current tool vetoes the
                // change; the view stays open but without that tool.
                if (!OpenTool(initialTool))
                {
                    // This logs info.ToolInfo, which is still null when the tool came from
                    // GetInitialTool, so the message then shows "NULL".
                    Logger.Error($"Failed to open {info.ToolInfo?.Guid.ToString() ?? "NULL"}");
                }
            }
        }

        /// <summary>
        /// Handles adding and removing of options.
        /// </summary>
        private void OnSlotToolInfosCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    //Add those that want to be added.
                    foreach (var toolInfo in e.NewItems.OfType<IToolInfo>())
                    {
                        // Only tools flagged InitialTool are opened when added; removed tools are
                        // always dropped from OpenTools.
                        if (toolInfo is IDriveSetupWorkspaceInfo setup && setup.InitialTool)
                        {
                            InsertTool(toolInfo);
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (var toolInfo in e.OldItems.OfType<IToolInfo>())
                    {
                        OpenTools.Remove(toolInfo);
                    }
                    break;
            }
        }

        /// <summary>
        /// Called to close any views.
        /// </summary>
        private void OnOfflineTransitionRequested(object sender, OfflineTransitionRequestedEventArgs e)
        {
            // This only applies to this view's drive, and only when the active tool will not allow
            // a change. The tool then decides, through a non-forced close, whether going offline
            // is blocked.
            if (e.Drive == AssociatedObject && !CanCurrentToolChange())
            {
                if (ActiveTool.IsToolCreated)
                {
                    if (ActiveTool?.Content is IControlOnNotify control)
                    {
                        e.Block = !control.OnCloseRequested(false);
                    }
                }
            }
        }

        
        /// <summary>
        /// Called when the drive has changed to online/offline.
        /// </summary>
        private void OnOnlineStateChanged(object sender, OnlineState state)
        {
            RaisePropertyChanged(nameof(IsOnline));
        }

        /// <summary>
        /// Open the chosen toolInfo.
        /// </summary>
        /// <param name="toolInfo"></param>
        /// <returns></returns>
        private bool OpenTool(IToolInfo toolInfo)
        {
            // A switch is only attempted when the tool differs; the return value tells whether the
            // requested tool ended up active.
            if (ActiveTool != toolInfo)
            {
                //This may not actually change.
                if (!CanCurrentToolChange())
                {
                    return false;
                }

                ActiveTool = toolInfo;
                // In workspace mode a newly opened tool also joins the tab list if it is not
                // already there.
                if (ActiveTool != null && SupportsMultiViews && !OpenTools.Contains(toolInfo))
                {
                    InsertTool(toolInfo);
                }
            }

            return ActiveTool == toolInfo;
        }

        private void InsertTool(IToolInfo info)
        {
            //Insert the item in the correct location. Although this is based on <see cref="IToolInfo.Index" />.
            //If the new tool's index is higher than the existing then insert before it
            //Otherwise insert after it
            if (info.Visible)
            {
                var i = 0;
                foreach (var tool in OpenTools)
                {
                    // OpenTools stays sorted by Index: the tool goes before the first entry with a
                    // higher Index. Equal indices go after, e.g. inserting Index 2 into [1,2,5]
                    // gives [1,2,2,5].
                    if (tool.Index > info.Index)
                    {
                        OpenTools.Insert(i, info);
                        break;
                    }
                    ++i;
                }

                // The counter only reaches Count when no higher Index was found, so the tool is
                // appended at the end.
                if (i == OpenTools.Count)
                {
                    OpenTools.Add(info);
                }
            }

            // Removing before adding keeps a single subscription when the same tool is inserted
            // more than once.
            info.PropertyChanged -= OnToolPropertyChanged;
            info.PropertyChanged += OnToolPropertyChanged;
        }

        /// <summary>
        /// Handle Header and Visible changes.
        /// </summary>
        private void OnToolPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IToolInfo.Header))
            {
                SetTitle();
            }

            if (e.PropertyName == nameof(IToolInfo.Visible))
            {
                if (sender is IToolInfo info)
                {
                    if (info.Visible)
                    {
                        InsertTool(info);
                    }
                    else
                    {
                        // A hidden active tool hands over to the first open tool before it is
                        // removed. The new tool may be the same one, in which case nothing
                        // changes.
                        if (ActiveTool == info)
                        {
                            // Make the first open tool active
                            ActiveTool = OpenTools.FirstOrDefault();
                        }

                        OpenTools.Remove(info);
                    }
                }
            }
        }

        /// <summary>
        /// Load the correct tool based on drive configuration as well as arguments passed in.
        /// </summary>
        private IToolInfo GetInitialTool()
        {
            // The drive configuration tool is the default; a tool Guid found in Arguments
            // overrides it.
            var initialTool = WorkspaceDrive?.Tools.Tools.FirstOrDefault(t => t is DriveConfigurationToolInfo);

            var toolInfo = GetToolInfoFromArguments(Arguments);
            if (toolInfo != null)
            {
                initialTool = toolInfo;
            }

            return initialTool;
        }

        /// <summary>
        /// Sets <see cref="DriveViewModelBase.Title"/> based on the selected tool.
        /// </summary>
        private void SetTitle()
        {
            Title = $"{ActiveTool?.Header}";
        }

        /// <inheritdoc />
        public override bool IsOpenFor(object associatedObject, IDictionary<string, object> arguments)
        {
            // Matches this drive or an option fitted in it, and then only when the arguments name
            // a tool. Workspace views accept any workspace tool; single views accept only their
            // own tool Guid.
            if (base.IsOpenFor(associatedObject, arguments) || IsFittedOption(associatedObject))
            {
                var toolInfo = GetToolInfoFromArguments(arguments);
                if (toolInfo != null)
                {
                    if (SupportsMultiViews)
                    {
                        return toolInfo is IDriveSetupWorkspaceInfo;
                    }
                    
                    return ActiveTool?.Guid == toolInfo.Guid;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Does this device have a fitted option inside.
        /// </summary>
        private bool IsFittedOption(object associatedObject)
        {
            // The check runs against this view's own device: a device in one of its slots counts,
            // or, when it is an option, its parent drive.
            if (AssociatedObject is IDevice device)
            {
                foreach (var slot in device.Slots)
                {
                    if (slot.Device == associatedObject)
                    {
                        return true;
                    }
                }

                if (AssociatedObject is IOption option)
                {
                    return option.ParentDrive == associatedObject;
                }
            }

            return false;
        }

        /// <summary>
        /// Retrieve the tab GUID from the arguments.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private IToolInfo GetToolInfoFromArguments(IDictionary<string, object> args)
        {
            if (WorkspaceDrive != null)
            {
                if (args != null)
                {
                    // The value is parsed from its string form, so both a Guid and its text are
                    // accepted.
                    if (args.TryGetValue(ActiveToolGuidKey, out var guidObj))
                    {
                        if (Guid.TryParse(guidObj.ToString(), out var guid))
                        {
                            // When this view is for an option, the lookup is narrowed to that
                            // option.
                            return WorkspaceDrive.Tools.FindTool(guid, AssociatedObject as IOption);
                        }
                    }
                }
            }

            return null;
        }

        public override void OnViewActivated()
        {
            if (ActiveTool != null)
            {
                if (ActiveTool.Content is IControlOnNotify control)
                {
                    control.OnControlFocus();
                }

                ActiveTool.IsSelected = true;
                // Paired with the unsubscribe in OnViewDeactivated; the ActiveTool setter always
                // deactivates before it activates, so handlers do not pile up.
                ActiveTool.PropertyChanged += OnActiveToolInfoPropertyChanged;
            }

            //Do this last
            base.OnViewActivated();
        }

        public override void OnViewDeactivated()
        {
            if (ActiveTool != null)
            {
                if (ActiveTool.Content is IControlOnNotify control)
                {
                    control.OnControlUnfocused();
                }

                ActiveTool.PropertyChanged -= OnActiveToolInfoPropertyChanged;
                ActiveTool.IsSelected = false;
            }

            base.OnViewDeactivated();
        }

        /// <inheritdoc />
        /// <summary>
        /// <see cref="IViewReceiveNavigation"/>
        /// </summary>
        public bool AcceptsNavigation(IViewInfo viewInfo, IDictionary<string, object> args = null)
        {
            var accept = false;
            //No Category for last information saved in file. Return via Args. Legacy Support. 
            if (String.IsNullOrEmpty(viewInfo.Category))
            {
                var tool = GetToolInfoFromArguments(args);
                if (tool != null)
                {
                    return tool.Category == ViewInfo.Category;
                }
            }

            accept = viewInfo.Category == ViewInfo.Category;

            // For scope tools the category match is overruled: the view only accepts navigation
            // when both views use a scope file with the same name.
            UsingMatchingScopeFiles(ref accept, viewInfo, ViewInfo);

            return accept;
        }

        /// <summary>
        /// Checks if viewer and newViews have a <see cref="IScopeToolInfo"/> <see cref="IToolInfo"/> which has the same scope file.
        /// </summary>
        private void UsingMatchingScopeFiles(ref bool acceptsNavigation, IViewInfo newViewInfo, IViewInfo navigationTargetViewInfo)
        {
            if (newViewInfo is DriveSetupViewInfo setupView)
            {
                if (navigationTargetViewInfo is DriveSetupViewInfo existingView)
                {
                    if (setupView.ToolInfo is ScopeToolInfoBase scopeInfo)
                    {
                        if (existingView.ToolInfo is ScopeToolInfoBase existingScopeInfo)
                        {
                            acceptsNavigation = scopeInfo.FileScope.FileInfo.Name == existingScopeInfo.FileScope.FileInfo.Name;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// The required navigation arguments are a string forms of the <see cref="Guid"/>
        /// </summary>
        /// <param name="viewInfo">ViewInfo of previous view.</param>
        /// <param name="args">Arguments needed to navigate to a new view.</param>
        public void Navigate(IViewInfo viewInfo, IDictionary<string, object> args = null)
        {
            //If this is actually an <see cref="DriveSetupViewInfo" /> the provide we were given the most up to date info.
            if (viewInfo is DriveSetupViewInfo setupViewInfo)
            {
                //Provided by this class as by default <see cref="ViewNavigations"/> is empty.
                var toolInfo = setupViewInfo.ToolInfo;
                // The tool carried by the view info wins over the arguments.
                if (toolInfo != null)
                {
                    OpenTool(toolInfo);

                    return;
                }

                //Legacy for previous views.
                toolInfo = GetToolInfoFromArguments(args);
                if (toolInfo != null)
                {
                    OpenTool(toolInfo);
                }
            }
        }

        public override void OnViewClosed()
        {
            _onlineManager.OfflineTransitionRequested -= OnOfflineTransitionRequested;

            // Clearing ActiveTool first deactivates the tool and forces its content closed before
            // every open tool is cleared.
            ActiveTool = null;
            foreach (var toolInfo in OpenTools)
            {
                toolInfo.PropertyChanged -= OnToolPropertyChanged;
                toolInfo.ClearTool();
            }

            // Monitors are saved on every close, and a failure is only logged. WorkspaceDrive must
            // be set by now.
            if (!WorkspaceDrive.Monitors.Save())
            {
                Logger.Warn("Failed to save monitors to drive");
            }

            var optionTool = WorkspaceDrive.Tools.FindTool(OptionsToolFactory.OptionsToolGuid);
            if (optionTool != null)
            {
                foreach (var child in optionTool.Children)
                {
                    if (child.Children is ObservableCollection<IToolInfo> obs)
                    {
                        obs.CollectionChanged -= OnSlotToolInfosCollectionChanged;
                    }
                }
            }

            OpenTools.Clear();

            _contextTabs.Clear();

            if (AssociatedObject is IDevice device)
            {
                device.OnlineStateChanged -= OnOnlineStateChanged;
            }

            base.OnViewClosed();
        }

        /// <summary>
        /// Close the window just check if any tools wish to stop it.
        /// </summary>
        public override void OnViewClosing(ViewClosingEventArgs args)
        {
            // Do not close the view if any tools signal to not close
            args.Cancel = !RequestClose();
        }

        /// <summary>
        /// Uses <see cref="IControlOnNotify"/> to request the control to close itself. Either via cancel or other means.
        /// If a tool is NOT created then it is free to close. This stops empty tools being set created when forcing close.
        /// </summary>
        private bool RequestClose()
        {
            // A tool that was never created is allowed to close without being built.
            if (ActiveTool?.IsToolCreated ?? false)
            {
                //Do not close the view if any tools signal to not close.
                if (ActiveTool?.Content is IControlOnNotify control && !control.OnCanClose())
                {
                    // When the tool refuses an ordinary close, it gets a non-forced close request
                    // and its result decides.
                    return control.OnCloseRequested(false);
                }
            }

            return true;
        }


        #endregion

        #region Active Tool Handling

        /// <summary>
        /// Sets the title name based on <see cref="ActiveTool"/> HeaderName
        /// </summary>
        private void OnActiveToolInfoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IToolInfo.Header))
            {
                Title = ActiveTool?.Header?.ToString();
            }
        }

        #endregion

        #region Menus and Tabs

        /// <inheritdoc />
        /// <summary>
        /// Ribbon
        /// </summary>
        public event EventHandler ContentChanged;

        /// <inheritdoc />
        /// <summary>
        /// <see cref="IRibbonContextTabProvider"/>
        /// </summary>
        public IRibbonContextTabCollection ContextTab
        {
            get
            {
                // Returns null for tools with no cached entry, so the ribbon shows no context
                // tabs.
                if (ActiveTool == null || !_contextTabs.ContainsKey(ActiveTool))
                {
                    return null;
                }

                return _contextTabs[ActiveTool];
            }
        }

        /// <summary>
        /// Build and return all tabs for the active tool.
        /// </summary>
        private IRibbonContextTabCollection BuildContextTabs()
        {
            return null;
        }

        #endregion
    }
}
