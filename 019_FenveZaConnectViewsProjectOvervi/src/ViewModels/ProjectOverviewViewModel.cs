/*
 * Keeps one DriveOverview per drive in the current project and manages selecting, filtering and
 * context commands for those drives in a MEF-exported WPF workspace view. Initialise subscribes to
 * the project's device events, builds the commands and starts InitialiseAsync on a thread-pool
 * task. That task marshals work to the UI dispatcher to fill DriveOverviews, count duplicate
 * addresses, refresh each drive and build the filter options. OnDriveOverviews_CollectionChanged
 * hooks events on added overviews and unhooks and disposes removed ones. Once the first fill is
 * done, it also rebuilds the filters on every change. The flags _selectionUpdating and
 * _allDevicesSelecting stop the select-all box, the filter checkboxes and the per-drive selection
 * events from feeding back into each other.
 */
namespace FenveZa.Connect.Views.ProjectOverview.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using ActivityShell.Commands;
    using Common.Utils.MVVM.Commands;
    using Common.Utils.MVVM.ViewModels;
    using Commands;
    using Commands.Base;
    using Commands.MultiDeviceCommands;
    using Controls;
    using FenveZa.Devices;
    using Drives;
    using Events;
    using Extensions;
    using Firmware;
    using NLog;
    using Virgo.ProjectActivity.Constants;
    using Virgo.ProjectActivity.Drives;
    using Virgo.ProjectActivity.Drives.Events;
    using Virgo.ProjectActivity.Projects.Management;
    using Virgo.ProjectActivity.UI;
    using Segments.Base;
    using Services.UI.Views;
    using Settings;
    using Strings;

    /// <summary>
    /// With MEF's NonShared policy each import gets a new instance, exported under one contract
    /// name as both IProjectWorkspaceView and IView.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export("Connect.Views.ProjectOverview", typeof(IProjectWorkspaceView))]
    [Export("Connect.Views.ProjectOverview", typeof(IView))]
    public class ProjectOverviewViewModel : ViewModelBase, IProjectWorkspaceView
    {
        #region Private Statics

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Private Fields

        /// <summary>
        /// MEF sets imported fields after the constructor runs, so only Initialise and later code
        /// use these imports.
        /// </summary>
        [Import]
        private IProjectManager _projectManager;

        [Import]
        private ICommandManager _commandManager;

        /// <summary>
        /// ImportMany collects every exported IProjectCommand; InitialiseMenuItems wraps each one
        /// in a ProjectCommandMenu.
        /// </summary>
        [ImportMany(typeof(IProjectCommand))]
        private IEnumerable<IProjectCommand> _projectCommands;

        private IList<ProjectCommandMenu> _projectMenuItems;

        private ProjectCommandSettings _projectCmdSettings = new ProjectCommandSettings();

        /// <summary>
        /// Receives every FirmwareSummarySegment that any subscribed overview reports through
        /// OnDriveOverview_FirmwareSummarySegmentChanged.
        /// </summary>
        private readonly FirmwareVersionManager _firmwareVersionManager;

        /// <summary>
        /// The Tripped, Online and Connected quick-select items built in the constructor;
        /// PopulateFilterOptions reuses these instances at the top of each rebuilt filter list.
        /// </summary>
        private readonly List<MenuItem> _defaultFilterOptions = new List<MenuItem>();

        /// <summary>
        /// True only while RefreshDriveOverviews is looping. While it or _isRefreshStopping is set,
        /// the device and address handlers skip their own per-drive Refresh.
        /// </summary>
        private bool _isRefreshing;

        /// <summary>
        /// Set by Dispose during a bulk refresh. The refresh loop checks it after each drive and
        /// stops, then clears it.
        /// </summary>
        private bool _isRefreshStopping;

        private IEnumerable<Command> _contextMenuItemCommands;

        /// <summary>
        /// Resolved once by name in Initialise; GetAvailableCommands filters this fixed set on each
        /// right-click.
        /// </summary>
        private Command[] _supportedContextCommands;

        /// <summary>
        /// Tri-state select-all value: true when all drives are selected, false when none are, null
        /// when only some are.
        /// </summary>
        private bool? _allDevicesSelected;

        /// <summary>
        /// True while the AllDevicesSelected setter pushes its value to every overview, so
        /// OnDriveOverview_SelectedChanged does not treat those changes as partial selections.
        /// </summary>
        private bool _allDevicesSelecting;

        /// <summary>
        /// Re-entrancy guard shared by UpdateItemSelections and OnDriveOverview_SelectedChanged, so
        /// a filter checkbox and the drive selections don't keep updating each other.
        /// </summary>
        private bool _selectionUpdating;

        private IList<object> _filterOptions;

        private string _numberOfDrivesSelected;

        /// <summary>
        /// Stays false until InitialiseAsync has added every drive, so the first fill does not
        /// rebuild FilterOptions once per added drive.
        /// </summary>
        private bool _driveOverviewsInitialised;

        private string _loadingText;

        #endregion

        #region Events

        public event EventHandler TitleChanged;

        #endregion

        #region Public Properties

        /// <summary>
        /// Title used for the UI
        /// </summary>
        public string Title => SR.ProjectOverview_Title;

        /// <summary>
        /// Unique Id for the view
        /// </summary>
        public Guid UniqueId { get; set; }

        public object AssociatedObject { get; set; }

        public bool IsInitialised { get; private set; }

        public IViewInfo ViewInfo { get; set; }

        public IDictionary<string, object> Arguments { get; set; }

        public string ColumnHeaderIdentity => SR.DriveProperty_Identity;

        public string ColumnHeaderDrive => SR.DriveProperty_Drive;

        public string ColumnHeaderSlot1 => SR.Slot_Numbered.FormatSafely("slot name", "Slot {0}", 1);

        public string ColumnHeaderSlot2 => SR.Slot_Numbered.FormatSafely("slot name", "Slot {0}", 2);

        public string ColumnHeaderSlot3 => SR.Slot_Numbered.FormatSafely("slot name", "Slot {0}", 3);

        public string ColumnHeaderOnboard => SR.Slot_Onboard;

        public ObservableCollection<DriveOverview> DriveOverviews { get; }

        /// <summary>
        /// Evaluated lazily, so each enumeration reads the current IsSelected flags.
        /// </summary>
        public IEnumerable<DriveOverview> SelectedDriveOverviews => DriveOverviews?.Where(d => d.IsSelected);

        public IEnumerable<Command> ContextMenuItemCommands
        {
            get => _contextMenuItemCommands;
            private set
            {
                _contextMenuItemCommands = value;
                RaisePropertyChanged(nameof(ContextMenuItemCommands));
            }
        }

        public IList<ProjectCommandMenu> ProjectCommandMenus => _projectMenuItems;

        public Command UploadFromDriveCommand { get; private set; }

        public ICommand ResetDriveCommand { get; private set; }

        public ICommand[] ResetMultipleDrivesCommands { get; private set; }

        public ICommand RunUserProgramCommand { get; private set; }

        public ICommand StopUserProgramCommand { get; private set; }

        public ICommand ChangeAddressesCommand { get; private set; }

        /// <summary>
        /// The setter sets every overview to the new value; a null value deselects every drive.
        /// </summary>
        public bool? AllDevicesSelected
        {
            get => _allDevicesSelected;
            set
            {
                if (_allDevicesSelected == value)
                {
                    return;
                }

                // A click on a partly checked three-state box arrives as false. Coercing it to
                // true means that click selects every drive. For example, with 2 of 5 selected the
                // value is null, the click sends false, and all 5 become selected.
                if (!_allDevicesSelected.HasValue && value == false)
                {
                    value = true;
                }

                // Raised around the loop so each overview's SelectedChanged handler knows a bulk
                // change is under way.
                _allDevicesSelecting = true;
                foreach (var drive in DriveOverviews)
                {
                    drive.IsSelected = value ?? false;
                }
                _allDevicesSelecting = false;
                _allDevicesSelected = value;

                RaisePropertyChanged(nameof(AllDevicesSelected));
            }
        }

        public IList<object> FilterOptions
        {
            get => _filterOptions;
            set
            {
                _filterOptions = value;
                RaisePropertyChanged(nameof(FilterOptions));
            }
        }

        public ProjectCommandSettings ProjectCommandSettings => _projectCmdSettings;

        public IEnumerable<IProjectCommand> OnlineCommands { get; }

        public string NumberOfDrivesSelected
        {
            // Counted again on every read; UpdateFilterSelections and UpdateItemSelections raise
            // the change notification for it.
            get => string.Format(SR.ProjectOverviewNoOfDrivesSelected, SelectedDriveOverviews?.Count() ?? 0);
        }

        public string LoadingText
        {
            get => _loadingText;
            set
            {
                if (value == _loadingText)
                {
                    return;
                }

                _loadingText = value;
                RaisePropertyChanged(nameof(LoadingText));
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// CollectionChanged is hooked before any overview is added, so every overview added later
        /// gets its event subscriptions.
        /// </summary>
        public ProjectOverviewViewModel()
        {
            DriveOverviews = new ObservableCollection<DriveOverview>();
            DriveOverviews.CollectionChanged += OnDriveOverviews_CollectionChanged;
            _firmwareVersionManager = new FirmwareVersionManager();
            _filterOptions = new List<object>();

            // Each quick filter replaces the whole selection: a drive is selected only if it
            // matches, and all the others are deselected.
            var tripped = new MenuItem { Header = "Tripped" };
            tripped.Click += (s, e) =>
            {
                foreach (DriveOverview overview in DriveOverviews)
                {
                    overview.IsSelected = overview.DriveStatusSegment.IsTripped;
                }
            };

            var online = new MenuItem { Header = "Online" };
            online.Click += (s, e) =>
            {
                foreach (DriveOverview overview in DriveOverviews)
                {
                    overview.IsSelected = overview.ProjectDrive.IsOnline;
                }
            };

            var connected = new MenuItem { Header = "Connected" };
            connected.Click += (s, e) =>
            {
                foreach (DriveOverview overview in DriveOverviews)
                {
                    overview.IsSelected = overview.DriveConnection.HasActiveComms;
                }
            };

            _defaultFilterOptions.AddRange(new[] { tripped, online, connected });

            _projectMenuItems = new List<ProjectCommandMenu>();

            // Two go-online commands, one built with true and one with false.
            OnlineCommands = new List<IProjectCommand>()
            {
                new GoOnlineProjectCommand(true),
                new GoOnlineProjectCommand(false)
            };
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates the subscriptions to the global events
        /// </summary>
        public void Initialise()
        {
            Logger.Info("Initialising viewmodel");

            // Subscriptions are made only if a project is current at this point; Dispose
            // unsubscribes from whichever project is current at that later time.
            if (_projectManager.CurrentProject != null)
            {
                _projectManager.CurrentProject.DeviceAdded += OnCurrentProject_DeviceAdded;
                _projectManager.CurrentProject.DeviceDeleted += OnCurrentProject_DeviceDeleted;
                _projectManager.CurrentProject.DeviceReloaded += OnCurrentProject_DeviceReloaded;
            }

            UploadFromDriveCommand = _commandManager.GetCommandByName("UploadValuesToProjectDriveCommand");
            ResetDriveCommand = new ResetDriveCommand();
            RunUserProgramCommand = new RunUserProgramCommand();
            StopUserProgramCommand = new StopUserProgramCommand();
            ResetMultipleDrivesCommands = new ICommand[]
            {
                new ResetConnectedDrivesCommand(),
                new ResetTrippedDrivesCommand()
            };
            ChangeAddressesCommand = new ChangeAddressesCommand();

            // Needs _commandManager, so it can only run once MEF has set the imports.
            _supportedContextCommands = CreateSupportedContextCommands();

            // Initialise returns before the drives are loaded; IsInitialised turns true when
            // InitialiseAsync finishes.
            Task.Run(InitialiseAsync);
        }

        /// <summary>
        /// Matches the associated object by reference; the arguments play no part.
        /// </summary>
        public bool IsOpenFor(object associatedObject, IDictionary<string, object> arguments)
        {
            return AssociatedObject == associatedObject;
        }

        public override void Dispose()
        {
            Logger.Info("Disposing of viewmodel");

            base.Dispose();

            // A refresh still looping on another call is told to stop after the drive it is
            // working on.
            if (_isRefreshing)
            {
                _isRefreshStopping = true;
            }

            if (_projectManager.CurrentProject != null)
            {
                _projectManager.CurrentProject.DeviceAdded -= OnCurrentProject_DeviceAdded;
                _projectManager.CurrentProject.DeviceDeleted -= OnCurrentProject_DeviceDeleted;
                _projectManager.CurrentProject.DeviceReloaded -= OnCurrentProject_DeviceReloaded;
            }

            // Runs while the collection handler is still attached, so each overview is unhooked
            // and disposed before the handler is detached below.
            ClearDriveOverviews();

            DriveOverviews.CollectionChanged -= OnDriveOverviews_CollectionChanged;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Returns whether any command applies to the clicked item; a null context clears the menu
        /// and returns false.
        /// </summary>
        internal bool PopulateContextMenuItems(DriveOverview clickedOverview, object clickedContext)
        {
            bool result;

            if (clickedContext == null)
            {
                result = false;
                ClearContextMenuItems();
            }
            else
            {
                ContextMenuItemCommands = GetAvailableCommands(clickedOverview, clickedContext);
                result = ContextMenuItemCommands.Any();
            }

            return result;
        }

        internal void ClearContextMenuItems()
        {
            // An empty array rather than null, so bound menus see no items.
            ContextMenuItemCommands = new Command[0];
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Takes the dispatcher for every UI change, in order: loading text, drive overviews,
        /// duplicate counts, refresh, then filter options.
        /// </summary>
        private async void InitialiseAsync()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                LoadingText = SR.ProjectOverviewInitialisingDevices;
            });

            InitialiseDriveOverviews();

            // Set before the filters are built, so later collection changes rebuild them too.
            _driveOverviewsInitialised = true;

            Application.Current.Dispatcher.Invoke(() =>
            {
                PopulateFilterOptions();
            });

            LoadingText = string.Empty;
            IsInitialised = true;
            RaisePropertyChanged(nameof(IsInitialised));

            // The only await here; all the work above runs synchronously on the task's thread.
            await Task.CompletedTask;
        }

        /// <summary>
        /// Each overview is built on the calling thread but added through its own
        /// Background-priority dispatcher call, so the UI can keep processing between drives.
        /// </summary>
        private void InitialiseDriveOverviews()
        {
            var priority = System.Windows.Threading.DispatcherPriority.Background;

            Application.Current.Dispatcher.Invoke(() =>
            {
                ClearDriveOverviews();
            }, priority);

            if (_projectManager.CurrentProject != null)
            {
                // First add drive overviews
                foreach (var device in _projectManager.CurrentProject.Devices)
                {
                    if (device is IDrive drive)
                    {
                        DriveOverview overview = new DriveOverview(drive);

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            DriveOverviews.Add(overview);
                        }, priority);
                    }
                }

                FindDuplicateAddresses();

                // The bulk refresh runs inside this dispatcher call, on the UI thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    LoadingText = SR.ProjectOverviewRefreshingDeviceStates;
                    RefreshAllDrives();
                }, priority);
            }
        }

        private void InitialiseMenuItems()
        {
            _projectMenuItems.Clear();
            foreach (IProjectCommand command in _projectCommands)
            {
                _projectMenuItems.Add(new ProjectCommandMenu(command, this));
            }
        }

        private void RefreshAllDrives()
        {
            RefreshDriveOverviews();
        }

        /// <summary>
        /// Works on a snapshot array, so drives added or removed during the loop don't disturb the
        /// iteration.
        /// </summary>
        private void RefreshDriveOverviews()
        {
            var timer = new Stopwatch();
            timer.Start();

            var overviews = DriveOverviews.ToArray();

            Logger.Debug($"Starting refresh of all {overviews.Length} drives");

            _isRefreshing = true;
            _isRefreshStopping = false;

            for (var i = 0; i < overviews.Length; i++)
            {
                var overview = overviews[i];

                // Each drive is initialised and then refreshed before the stop flag is checked.
                // With 10 drives and a stop raised during index 3, drives 0 to 3 are done and the
                // log reports 3 of 10.
                overview.Initialise();
                overview.Refresh();

                if (_isRefreshStopping)
                {
                    Logger.Info($"Abandoned refresh of all drives after only {i} of " +
                                 $"{overviews.Length} drives were processed ({timer.ElapsedMilliseconds}ms).");
                    break;
                }
            }

            if (_isRefreshStopping)
            {
                // Cleared so a later refresh is not abandoned at once.
                _isRefreshStopping = false;
            }
            else
            {
                Logger.Debug($"Finished refresh of all {overviews.Length} drives in {timer.ElapsedMilliseconds}ms.");
            }

            _isRefreshing = false;
            timer.Stop();
        }

        private void RefreshCommandButtons()
        {
            foreach (ProjectCommandMenu menu in ProjectCommandMenus)
            {
                // CanExecute is called on each menu's command with this view model as the
                // parameter; the result is not kept here.
                menu.ProjectCommand.CanExecute(this);
            }
        }

        /// <summary>
        /// Recomputes the counts for every overview each time it runs, so any add, remove, reload
        /// or address change must call it again.
        /// </summary>
        private void FindDuplicateAddresses()
        {
            Logger.Debug("Finding duplicate addresses.");

            // Group drives by their address (without slot) and give each drive the count of its group
            var queries = from overview in DriveOverviews
                          group overview by overview.ProjectDrive.ConnectionSettings.Address.DisplayStringNoSlot;

            // For example, if drives A and B share an address string and C has its own, A and B
            // both get 2 and C gets 1.
            foreach (var group in queries)
            {
                var count = group.Count();
                foreach (var overview in group)
                {
                    overview.AddressSegment.DriveCount = count;

                    overview.DuplicateAddressSegment.DriveCount = count;
                }
            }
        }

        /// <summary>
        /// Names that resolve to no command are logged and skipped. A name that resolves to a
        /// command already in the list is logged and added only once. The array keeps the order of
        /// the names.
        /// </summary>
        private Command[] CreateSupportedContextCommands()
        {
            var supportedContextCommandsList = new[]
            {
                "OpenDashboardCommand",
                "OpenSlotDashboardInProjectWorkspaceCommand",
                "RenameObject",
                "Project.IdentifyDriveCommand"
            };

            var list = new List<Command>();

            foreach (var commandName in supportedContextCommandsList)
            {
                var command = _commandManager.GetCommandByName(commandName);

                if (command == null)
                {
                    Logger.Warn("Command '" + commandName + "' not found.");
                }
                else if (list.Contains(command))
                {
                    Logger.Warn("Command '" + commandName + "' specified more than once.");
                }
                else
                {
                    Logger.Debug("Added command '" + commandName + "' to list of supported context commands.");

                    list.Add(command);
                }
            }

            return list.ToArray();
        }

        private IEnumerable<Command> GetAvailableCommands(DriveOverview clickedDriveOverview, object clickedContext)
        {
            var list = new List<Command>();

            // Check all supported commands to see if they are available given the context
            foreach (var command in _supportedContextCommands)
            {
                // Container commands must be filtered since they aren't executable
                if (command is ContainerCommand)
                {
                    continue;
                }

                object context;

                // Send the overview if the context is a device and we are renaming to support renaming the device/file by identity
                if (command.Name == "RenameObject" && clickedContext is IDrive)
                {
                    context = clickedDriveOverview;
                }
                else
                {
                    context = clickedContext;
                }

                // Create a context object that describes the current context and optionally provide the initial (root) context
                CommandContext commandContext = command.CreateIsAvailableContext(ProjectIds.ProjectTreeCommandContext, this, context);

                // Invoke the IsAvailable method that each command implements to determine whether it should be enabled in this context
                if (command.IsAvailable(commandContext))
                {
                    // Assign the command target to the clicked object so commands can use this
                    command.Target = context;

                    list.Add(command);
                }
            }

            return list;
        }

        /// <summary>
        /// ObservableCollection.Clear raises a Reset with no OldItems. A Remove event listing the
        /// current items is therefore fed to the handler first, so each one is unhooked and
        /// disposed.
        /// </summary>
        private void ClearDriveOverviews()
        {
            // Remove existing overviews first to properly unsubscribe from events
            NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, DriveOverviews);
            OnDriveOverviews_CollectionChanged(DriveOverviews, args);
            DriveOverviews.Clear();
        }

        /// <summary>
        /// Rebuilds the list: the three quick filters, then, if any drives exist, a Separator and
        /// one checkbox per distinct device name in first-seen order. The checkbox states are then
        /// synced to the current selection.
        /// </summary>
        private void PopulateFilterOptions()
        {
            // Empties the old list before replacing it, so any binding still holding it sees no
            // items.
            FilterOptions.Clear();

            var filtered = new List<object>();

            var options = DriveOverviews.Select(d => d.ProjectDrive.Classifier.DeviceName);
            var devices = options?.Distinct().ToList();

            filtered.AddRange(_defaultFilterOptions);

            if (devices != null && devices.Count > 0)
            {
                filtered.Add(new Separator());

                foreach (var device in devices)
                {
                    var checkbox = new CheckBox { Content = device };
                    checkbox.Checked += this.DeviceFilter_Checked;
                    checkbox.Unchecked += this.DeviceFilter_Unchecked;
                    filtered.Add(checkbox);
                }
            }

            FilterOptions = filtered;

            UpdateFilterSelections(null, true);
        }

        /// <summary>
        /// Deselects every drive of the checkbox's device name. If IsChecked is null here, those
        /// drives are first selected and then deselected by the call below, so they end up
        /// deselected.
        /// </summary>
        private void DeviceFilter_Unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            var filterCb = sender as CheckBox;
            if(filterCb != null)
            {
                if (filterCb.IsChecked == null)
                {
                    UpdateItemSelections(sender, true);
                }
            }

            UpdateItemSelections(sender, false);
        }

        private void DeviceFilter_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            UpdateItemSelections(sender, true);
        }

        /// <summary>
        /// With updateAll, each checkbox becomes true if every drive of its name is selected and
        /// false otherwise, never null. Setting IsChecked raises Checked or Unchecked, which reach
        /// UpdateItemSelections.
        /// </summary>
        private void UpdateFilterSelections(string device, bool updateAll = false)
        {

            if (updateAll)
            {
                foreach (var checkbox in FilterOptions.Where(o => o is CheckBox).Cast<CheckBox>())
                {
                    var filterDev = checkbox.Content as string;
                    if (filterDev != null)
                    {
                        checkbox.IsChecked = DriveOverviews.Where(d => d.ProjectDrive.Classifier.DeviceName == filterDev).All(d => d.IsSelected);
                    }
                }
            }
            else
            {
                var cb = FilterOptions.FirstOrDefault(o => (o as CheckBox)?.Content as string == device) as CheckBox;

                if (cb != null)
                {
                    // Single-device case: true when all of its drives are selected, null when only
                    // some are, false when none are. For example, with 1 of 3 selected the box
                    // shows indeterminate. A name with no drives gives 0 equal to 0 and so true.
                    bool? stateToSet = false;
                    var selected = DriveOverviews.Where(d => d.ProjectDrive.Classifier.DeviceName == device);
                    var totalCount = selected?.Count() ?? 0;
                    var yesCount = selected?.Count(d => d.IsSelected) ?? 0;
                    if (totalCount == yesCount)
                    {
                        stateToSet = true;
                    }
                    else if (yesCount > 0)
                    {
                        stateToSet = null;
                    }

                    cb.IsChecked = stateToSet;
                }
            }

            RaisePropertyChanged(nameof(NumberOfDrivesSelected));
        }

        /// <summary>
        /// Does nothing while _selectionUpdating is set, so checkbox states changed by
        /// OnDriveOverview_SelectedChanged don't loop back into drive selection.
        /// </summary>
        private void UpdateItemSelections(object sender, bool selected)
        {

            if (!_selectionUpdating)
            {
                var cb = sender as CheckBox;

                if (cb != null)
                {
                    if (cb.Content is string device)
                    {
                        // While set, each overview's SelectedChanged skips updating the filter
                        // checkboxes, but still updates the select-all state.
                        _selectionUpdating = true;

                        foreach (var overview in DriveOverviews.Where(d => d.ProjectDrive.Classifier.DeviceName == device))
                        {
                            overview.IsSelected = selected;
                        }

                        RaisePropertyChanged(nameof(NumberOfDrivesSelected));

                        _selectionUpdating = false;
                    }
                }
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Adding to the collection hooks the overview's events and, after the first fill, rebuilds
        /// the filters. Duplicate counts are worked out before Refresh, so they include the new
        /// drive.
        /// </summary>
        private void OnCurrentProject_DeviceAdded(object sender, DeviceAddedEventArgs e)
        {
            if (e.NewDevice is IDrive drive)
            {
                var overview = new DriveOverview(drive);

                DriveOverviews.Add(overview);

                overview.Initialise();

                FindDuplicateAddresses();

                if (!_isRefreshing && !_isRefreshStopping)
                {
                    overview.Refresh();
                }
            }
        }

        private void OnCurrentProject_DeviceDeleted(object sender, DeviceDeletedEventArgs e)
        {
            IDevice device = e.OldDevice;
            if (device is IDrive drive)
            {
                // Compared by reference, so only the overview built for this exact drive object is
                // removed; removing it disposes it through the collection handler.
                DriveOverview uiOverview = DriveOverviews.FirstOrDefault(o => o.ProjectDrive == drive);

                if (uiOverview != null)
                {
                    DriveOverviews.Remove(uiOverview);
                    FindDuplicateAddresses();
                }
            }
        }

        private void OnCurrentProject_DeviceReloaded(object sender, DeviceReloadedEventArgs e)
        {
            if (e.NewDevice is IDrive newDrive)
            {
                try
                {
                    // Find the index of the overview containing the drive (because IndexOf(e.OldDrive) doesn't return it)
                    int? indexOfOverview = null;
                    for (int i = 0; i < DriveOverviews.Count; i++)
                    {
                        if (DriveOverviews[i].ProjectDrive == e.OldDevice)
                        {
                            indexOfOverview = i;
                            break;
                        }
                    }

                    if (indexOfOverview != null)
                    {
                        Logger.Debug($"Reloading drive {newDrive.DisplayNameWithAddress} at index {indexOfOverview}.");

                        // The replacement goes in at the same index, so the list keeps its order;
                        // the remove step disposes the old overview through the collection
                        // handler.
                        var overview = new DriveOverview(newDrive);
                        DriveOverviews.RemoveAt(indexOfOverview.Value);
                        DriveOverviews.Insert(indexOfOverview.Value, overview);

                        overview.Initialise();

                        FindDuplicateAddresses();

                        if (!_isRefreshing && !_isRefreshStopping)
                        {
                            overview.Refresh();
                        }
                    }
                    else
                    {
                        Logger.Warn("Failed to reload drive " + newDrive.DisplayNameWithAddress + " because there is no matching drive overview.");
                    }
                }
                catch (Exception ex)
                {
                    // Any failure during the reload is logged and not rethrown.
                    Logger.Error(ex, "Failed to reload drive " + newDrive.DisplayNameWithAddress + ".");
                }
            }
        }

        /// <summary>
        /// An address change can create or end a duplicate on any drive, so counts are recomputed
        /// for all of them before the sender is refreshed.
        /// </summary>
        private void OnDriveOverview_CommsAddressChanged(object sender, EventArgs e)
        {
            FindDuplicateAddresses();
            if (!_isRefreshing && !_isRefreshStopping)
            {
                var overview = sender as DriveOverview;
                overview?.Refresh();
            }
        }

        private void OnDriveOverviews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Unsubscribe from events (for efficiency and so that Unloaded methods will get called) for removing
            if (e.OldItems != null)
            {
                foreach (DriveOverview removedOverview in e.OldItems.OfType<DriveOverview>())
                {
                    removedOverview.CommsAddressChanged -= OnDriveOverview_CommsAddressChanged;
                    removedOverview.FirmwareSummarySegmentChanged -= OnDriveOverview_FirmwareSummarySegmentChanged;
                    removedOverview.SelectedChanged -= OnDriveOverview_SelectedChanged;
                    removedOverview.Dispose();
                }
            }

            if (e.NewItems != null)
            {
                foreach (DriveOverview addedOverview in e.NewItems.OfType<DriveOverview>())
                {
                    addedOverview.CommsAddressChanged += OnDriveOverview_CommsAddressChanged;
                    addedOverview.FirmwareSummarySegmentChanged += OnDriveOverview_FirmwareSummarySegmentChanged;
                    addedOverview.SelectedChanged += OnDriveOverview_SelectedChanged;
                }
            }

            // Rebuilds the filter checkboxes after every add, remove or reset once the first fill
            // is done, so the device-name list stays current.
            if (_driveOverviewsInitialised)
            {
                PopulateFilterOptions();
            }
        }

        /// <summary>
        /// First syncs the filter checkbox for the changed drive's device name, unless a checkbox
        /// loop caused the change. Then it recomputes the select-all state, mostly by writing the
        /// field directly so no overview is changed.
        /// </summary>
        private void OnDriveOverview_SelectedChanged(object sender, DriveSelectionChangedEventArgs e)
        {
            if (!_selectionUpdating)
            {
                _selectionUpdating = true;

                UpdateFilterSelections(e.DriveClassifierName);

                _selectionUpdating = false;
            }

            // For example, with all 3 drives selected and one deselected by the user, some remain
            // selected, so the state becomes null. During a bulk deselect, _allDevicesSelecting is
            // set, so the state becomes false instead.
            if (AllDevicesSelected == true)
            {
                if (!DriveOverviews.All(d => d.IsSelected))
                {
                    if (DriveOverviews.Any(d => d.IsSelected) && !_allDevicesSelecting)
                    {
                        _allDevicesSelected = null;
                    }
                    else
                    {
                        _allDevicesSelected = false;
                    }

                    RaisePropertyChanged(nameof(AllDevicesSelected));
                }
            }
            else if (!_allDevicesSelecting)
            {
                if (DriveOverviews.All(d => d.IsSelected))
                {
                    // Uses the setter, which sets every overview to true again and raises the
                    // change notification.
                    AllDevicesSelected = true;
                    return;
                }

                if (DriveOverviews.Any(d => d.IsSelected))
                {
                    _allDevicesSelected = null;
                }
                else
                {
                    _allDevicesSelected = false;
                }

                RaisePropertyChanged(nameof(AllDevicesSelected));
            }
        }

        private void OnDriveOverview_FirmwareSummarySegmentChanged(object sender, SegmentChangedEventArgs e)
        {
            // Only firmware summary segments sent by an overview are passed to the version
            // manager; any other segment type is ignored.
            if (sender is DriveOverview)
            {
                if (e.Segment is FirmwareSummarySegment segment)
                {
                    _firmwareVersionManager.Update(segment);
                }
            }
        }

        #endregion
    }
}
