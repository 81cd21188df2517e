using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using FenveZa.ActivityShell.Commands;
using FenveZa.ActivityShell.UI.VisualStructure;
using FenveZa.Common.Devices;
using FenveZa.Common.Utils.MVVM.Commands;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Setup.Tools;
using FenveZa.Setup.Workspaces.DriveSetup.Tools.DriveConfiguration;
using FenveZa.Virgo.ProjectActivity.UI;
using FenveZa.Connect.Views.Drive.General.DriveSetup.Properties;
using NLog;

namespace FenveZa.Connect.Views.Drive.General.DriveSetup
{
    /// <summary>
    /// Information class for the top-level VisualStructure for any representation of a Drive in a client project
    /// </summary>
    public sealed class DriveSetupViewInfo : ActivityShell.UI.VisualStructure.VisualStructure, IDeviceViewInfo, IProjectTreeView, IProjectRibbonView, IProjectHomepageView
    {
        /// <summary>
        /// Shared by every instance; logs which tool infos are handled by a replacement view.
        /// </summary>
        private static readonly NLog.ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Matched against ToolInfo.Guid both to decide whether a tool gets a custom launch and to
        /// pick the command that launch runs.
        /// </summary>
        private static Guid FirmwareTransferToolGuid { get; } = new Guid("{80BF9C6C-6E8C-4CCD-8C4E-1E67286E9B80}");

        /// <summary>
        /// Get a list of the Guids of Custom Launch Tools. As of CT-715 (Port D6 Workspace driven settings to Connect) only the FWT has a custom launch.
        /// </summary>
        internal static Guid[] CustomLaunchTools = new Guid[] { FirmwareTransferToolGuid };

        /// <summary>
        /// Resolved from the container on every access rather than cached, so each custom launch
        /// uses whatever instance is registered at that moment.
        /// </summary>
        private static ICommandManager CommandManager
        {
            get { return IoC.GetInstance<ICommandManager>(); }
        }

        /// <summary>
        /// This is the particular tool in question rather than any tools that may be children of it
        /// </summary>
        internal IToolInfo ToolInfo { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>The ischecked.</value>
        public override bool IsSelected
        {
            get
            {
                // With no bound tool the entry reports not selected, and the setter below does
                // nothing.
                return ToolInfo?.IsSelected ?? false;
            }

            set
            {
                if (ToolInfo != null)
                {
                    ToolInfo.IsSelected = value;
                }
            }
        }
        private string _disabledText;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible.
        /// </summary>
        /// <value>The visible.</value>
        public override bool IsVisible
        {
            // If this VisualStructure is not bound to a visible IToolInfo,
            // then it *should* not be visible.
            get
            {
                // The setter below is ignored while no tool is bound, so an unbound entry always
                // stays hidden.
                return ToolInfo?.Visible ?? false;
            }

            set
            {
                if (ToolInfo != null)
                {
                    ToolInfo.Visible = value;
                }
            }
        }

        /// <summary>
        /// Gets the arguments passed to the view when it is opened.
        /// </summary>
        public IDictionary<string, object> Arguments { get; } = new Dictionary<string, object>();

        /// <summary>
        /// Defaults the data object to the entry itself; the tool constructor replaces it with a
        /// context or with false.
        /// </summary>
        public DriveSetupViewInfo() : base()
        {
            ToolTip = SR.DriveSetupTooltip;

            DataObject = this;
        }

        
        /// <summary>
        /// Adds a child entry under the parent for each tool that is visible now. It also
        /// subscribes to each tool's Visible changes so that later show or hide calls add or remove
        /// the entry. The parent must not be null if any tool is visible, because insertion here is
        /// not null-checked. Pass a null list with a single appendTool to handle only one newly
        /// added tool.
        /// </summary>
        internal static void BuildTools(IEnumerable<IToolInfo> tools, ActivityShell.UI.VisualStructure.VisualStructure parent, IToolInfo appendTool = null)
        {
            // Captured by the Visible handlers, which stay attached after this call returns until
            // the parent entry releases them.
            var shadowedParent = parent;

            if (tools != null)
            {
                foreach (var tool in tools)
                {
                    PropertyChangedEventHandler toolHandler = (sender, e) =>
                    {
                        if (e.PropertyName == nameof(IToolInfo.Visible))
                        {
                           if (shadowedParent != null)
                           {
                                if (sender is IToolInfo prop)
                                {
                                    if (prop.Visible) // Show the tool
                                    {
                                        // Each show inserts a new entry, so a tool shown again
                                        // gets a fresh child rather than the earlier one.
                                        shadowedParent.InsertChild(new DriveSetupViewInfo(prop));
                                        // Makes the parent visible again, so a folder hidden for
                                        // having no children reappears when a tool is shown.
                                        shadowedParent.IsVisible = true;
                                    }
                                    else
                                    {
                                        // The match is by reference to the tool info, and only the
                                        // first matching entry is removed.
                                        var toolViewInfo = shadowedParent.OfType<DriveSetupViewInfo>().FirstOrDefault(c => c.ToolInfo == prop);
                                        if (toolViewInfo != null)
                                        {
                                            shadowedParent.Remove(toolViewInfo);
                                        }
                                    }
                                }
                            }
                        }
                    };
                    tool.PropertyChanged += toolHandler;
                    TrackHandler(parent, tool, toolHandler);

                    // Hidden tools get no entry now; the handler above adds one if they become
                    // visible later.
                    if (tool.Visible)
                    {
                        parent.InsertChild(new DriveSetupViewInfo(tool));
                    }
                }
            }

            if (appendTool != null)
            {
                PropertyChangedEventHandler appendHandler = (sender, e) =>
                {
                    if (e.PropertyName == nameof(IToolInfo.Visible))
                    {
                        if (shadowedParent != null)
                        {
                            if (sender is IToolInfo prop)
                            {
                                if (prop.Visible) // Show the tool
                                {
                                    // Same show and hide handling as for the listed tools, applied
                                    // to the single appended tool.
                                    shadowedParent.InsertChild(new DriveSetupViewInfo(prop));
                                    shadowedParent.IsVisible = true;
                                }
                                else
                                {
                                    var toolViewInfo = shadowedParent.OfType<DriveSetupViewInfo>().FirstOrDefault(c => c.ToolInfo == prop);
                                    if (toolViewInfo != null)
                                    {
                                        shadowedParent.Remove(toolViewInfo);
                                    }
                                }
                            }
                        }
                    }
                };
                appendTool.PropertyChanged += appendHandler;
                TrackHandler(parent, appendTool, appendHandler);

                if (appendTool.Visible)
                {
                    parent.InsertChild(new DriveSetupViewInfo(appendTool));
                }
            }
        }

        /// <summary>
        /// Builds the entry for one tool, and through BuildTools its whole subtree, because each
        /// child's constructor builds its own children.
        /// </summary>
        public DriveSetupViewInfo(IToolInfo info) : this()
        {
            ToolInfo = info;

            // With no tool the index falls back to 0.
            Index = ToolInfo?.Index ?? 0;
            ImageUri = ToolInfo?.ImageUri;

            if (ToolInfo != null)
            {
                // Is this Tool InfoTool handled by a Replacement View?
                if (ViewReplacementFactory.Instance.IsReplacementViewAvailable(
                    info,
                    out IViewInfo replacementViewInfo))
                {
                    // The replacement view is only logged here; it takes effect in the data object
                    // set below, and only for tools that are not folders.
                    Logger.Info($"Replacing Toolinfo {ToolInfo} with ViewInfo {replacementViewInfo}");
                }

                Text = ToolInfo.Header?.ToString();

                ToolInfo.PropertyChanged += OnToolInfoPropertyChanged;

                // Uses the same key as the context arguments set below, so both paths carry the
                // active tool guid.
                Arguments.Add("DriveSetup.ActiveTool.Guid", ToolInfo.Guid.ToString());

                // Only tools listed in CustomLaunchTools get a launch command; for every other
                // tool LaunchCommand stays null.
                if (CustomLaunchTools.Contains(ToolInfo.Guid))
                {
                    LaunchCommand = new DelegateCommand(ExecuteCustomLaunch);
                }

                BuildTools(ToolInfo.Children, this);

                // Only an ObservableCollection is tracked for later adds and removes; any other
                // collection type is built once and not updated.
                if (ToolInfo.Children is ObservableCollection<IToolInfo> coll)
                {
                    coll.CollectionChanged += OnToolsCollectionChanged;
                }

                // ToolType.None marks a folder. A data object of false means there is no view to
                // open, and double-click is not forced for it.
                if (ToolInfo.ToolType != ToolType.None)
                {
                    ForceCommandExecuteOnDoubleClick = true;
                    // Opens the replacement view when one is available, otherwise this entry, and
                    // passes the active tool guid as an argument.
                    DataObject = new ViewInfoContext(replacementViewInfo ?? this, ToolInfo.Context, new Dictionary<string, object> { { "DriveSetup.ActiveTool.Guid", ToolInfo.Guid.ToString() } });
                }
                else
                {
                    DataObject = false;
                }
            }
        }

        /// <summary>
        ///     No "preferred" data mode, because this is a folder, and not intrinsically associated
        ///     with Connected/Disconnected or Project data
        /// </summary>
        public ViewDataMode DataMode => ViewDataMode.None;

        /// <summary>
        ///     This view is applicable to any named device.
        /// </summary>
        /// <param name="device">The device to check.</param>
        /// <returns>True.</returns>
        public bool IsViewApplicableForDevice(IDevice device)
        {
            return true;
        }

        /// <summary>
        ///     Gets an enumeration of modes in which this mode can be safely shown.
        /// </summary>
        /// <value>The compatible devices.</value>
        public IEnumerable<DeviceModes> CompatibleModes
        {
            get
            {
                // A hidden entry returns no modes, so it is not offered in any device mode.
                return IsVisible ? new List<DeviceModes> { DeviceModes.Any } : new List<DeviceModes>();
            }
        }

        /// <summary>
        ///     Gets a value indicating whether [allow multiple open].
        /// </summary>
        /// <value><c>true</c> if [allow multiple open]; otherwise, <c>false</c>.</value>
        public bool AllowMultipleOpen => false;

        /// <summary>
        ///     The description of this view. Displayed for accessibility and in contextual help popup.
        /// </summary>
        /// <value>1:1 translation of <see cref="SR.DriveStopModeViewDescription" />.</value>
        public string Description => "SR.DriveStopModeViewDescription";

        /// <summary>
        ///     Gets a value indicating the source of this view (used to list its &apos;opener&apos;).
        /// </summary>
        /// <value>Connect.DriveSetupViewProvider.</value>
        public string ProviderName => "Connect.DriveSetupViewProvider";

        /// <summary>
        ///     When a project is configured to restore views that were previously open, this indicates whether this view can be
        ///     restored.
        /// </summary>
        /// <value>Always for the drive configuration tool, otherwise conditionally.</value>
        public ViewStartup StartupOption
        {
            get
            {
                // Views built for the drive configuration tool are always restored; all others are
                // restored conditionally.
                return ToolInfo is DriveConfigurationToolInfo
                    ? ViewStartup.Always
                    : ViewStartup.Conditional;
            }
        }

        /// <summary>
        ///     Gets a value indicating what ID to use for persistence in the project tree. This is *typically* the same as
        ///     <see cref="Services.UI.Views.IViewInfo.ViewId" />, but need NOT be (though this is permitted in general ONLY if
        ///     other contraints are met).
        /// </summary>
        /// <value>
        ///     The persistent identifier.
        /// </value>
        public string ViewId => DriveSetupViewId;

        /// <summary>
        /// The ID (also known as the ViewId) of this view.
        /// </summary>
        internal const string DriveSetupViewId = "Connect.Views.Common.DriveSetup";

        #region BindableProperties

        /// <summary>
        /// Gets or sets a value indicating the text to show in the ViewHeader if the control is disabled:
        /// </summary>
        public string DisabledText
        {
            get => _disabledText;
            set
            {
                _disabledText = value;
                this.RaisePropertyChanged(nameof(DisabledText));
            }
        }

        #endregion BindableProperties

        /// <summary>
        /// Gets the category for this view info. Defaults to null if no ToolInfo is loaded.
        /// </summary>
        /// <value>
        /// The name of the category.
        /// </value>
        public string Category => ToolInfo?.Category;

        /// <summary>
        /// Gets the category index for this DriveInfo, or 0 if No ToolInfo is loaded.
        /// </summary>
        public int CategoryIndex => ToolInfo?.Index ?? 0;

        /// <summary>
        /// The visible, enabled and selected states read through to the tool info, so these cases
        /// only re-raise the notification. The header is copied into Text, so it must be
        /// reassigned.
        /// </summary>
        private void OnToolInfoPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IToolInfo.Visible):
                    RaisePropertyChanged(nameof(IsVisible));
                    break;
                case nameof(IToolInfo.Enabled):
                    RaisePropertyChanged(nameof(IsEnabled));
                    break;
                case nameof(IToolInfo.Header):
                    Text = ToolInfo?.Header?.ToString();
                    break;
                case nameof(IToolInfo.IsSelected):
                    RaisePropertyChanged(nameof(IsSelected));
                    break;
            }
        }

        /// <summary>
        /// Keeps the children in step with the tool's child collection. Adds go through BuildTools
        /// one tool at a time, so each new tool also gets its Visible subscription.
        /// </summary>
        private void OnToolsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Items that are not IToolInfo are skipped.
                    foreach (var tool in e.NewItems.OfType<IToolInfo>())
                    {
                        BuildTools(null, this, tool);
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var tool in e.OldItems.OfType<IToolInfo>())
                    {
                        RemoveTool(tool);
                    }

                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Reset disposes every child entry before clearing them.
                    RemoveAll();
                    break;
            }

            // If this is a folder,
            // then it is only visible if it has any children
            var toolInfo = ToolInfo;
            // A folder's visibility follows its child count; for example, removing its last tool
            // hides it. Entries that are not folders keep their visibility.
            if (toolInfo?.ToolType == ToolType.None)
            {
                IsVisible = Children.Any();
            }
        }

        /// <summary>
        /// The command used to launch tools that have a custom launch.
        /// </summary>
        public ICommand LaunchCommand { get; }

        internal void ExecuteCustomLaunch()
        {
            // Only the firmware transfer tool has custom launch behaviour; any other guid does
            // nothing.
            if (ToolInfo.Guid == FirmwareTransferToolGuid)
            {
                var cmd = CommandManager.GetCommandByName("FirmwareTransferCommand");
                // If no command with this name is registered, the launch does nothing.
                cmd?.Execute(new DeviceCommandContext(this, ToolInfo.WorkspaceDrive.Device));
            }
        }

        /// <summary>
        /// The IDevice this IDeviceViewInfo is associated with
        /// This maybe Null!
        /// </summary>
        public IDevice Device { get; set; }

        /// <summary>
        /// The size of the headers that should be shown for a IDeviceViewInfo
        /// </summary>
        public HostViewHeaderSize HostViewHeaderSize { get; } = HostViewHeaderSize.Small;

        /// <summary>
        /// How to generate the title of a device view info.
        /// </summary>
        public ViewTitleFormat TitleFormat { get; } = ViewTitleFormat.DeviceName;

        /// <summary>
        /// None: We do not require a particular viewhost
        /// </summary>
        public string RequiredViewHostId { get; } = "None";

        /// <summary>
        /// Disposes the children before detaching from the tool, so the whole subtree releases its
        /// own subscriptions.
        /// </summary>
        public override void Dispose()
        {
            RemoveAll();

            if (ToolInfo != null)
            {
                ToolInfo.PropertyChanged -= OnToolInfoPropertyChanged;

                if (ToolInfo.Children is ObservableCollection<IToolInfo> coll)
                {
                    coll.CollectionChanged -= OnToolsCollectionChanged;
                }
            }

            base.Dispose();
        }

        private void RemoveTool(IToolInfo info)
        {
            DetachHandlers(info);
            DriveSetupViewInfo viewStructure = GetToolVisualStructure(info);
            if (viewStructure != null)
            {
                Remove(viewStructure);
            }
        }

        private DriveSetupViewInfo GetToolVisualStructure(IToolInfo toolInfo)
        {
            return Children.OfType<DriveSetupViewInfo>().FirstOrDefault(tvs => tvs.ToolInfo == toolInfo);
        }

        private readonly List<KeyValuePair<IToolInfo, PropertyChangedEventHandler>> _toolHandlers = new List<KeyValuePair<IToolInfo, PropertyChangedEventHandler>>();

        private static void TrackHandler(ActivityShell.UI.VisualStructure.VisualStructure parent, IToolInfo tool, PropertyChangedEventHandler handler)
        {
            (parent as DriveSetupViewInfo)?._toolHandlers.Add(new KeyValuePair<IToolInfo, PropertyChangedEventHandler>(tool, handler));
        }

        private void DetachHandlers(IToolInfo tool)
        {
            foreach (var pair in _toolHandlers.Where(p => tool == null || p.Key == tool).ToList())
            {
                pair.Key.PropertyChanged -= pair.Value;
                _toolHandlers.Remove(pair);
            }
        }

        /// <summary>
        /// Each child is disposed before the list is cleared, so nested entries detach from their
        /// tool infos.
        /// </summary>
        private void RemoveAll()
        {
            DetachHandlers(null);
            foreach (var child in Children)
            {
                child.Dispose();
            }

            Clear();
        }
    }
}
