/*
 * Keeps a live list of overview rows, one per drive in the current project, and keeps that list in
 * step with the project's device events. Initialise builds the rows, starts a background refresh
 * of them, subscribes to DeviceAdded, DeviceDeleted and DeviceReloaded, creates the drive commands
 * and resolves the context-menu commands, so it must run before any context menu is populated.
 * Rows added to or removed from DriveOverviews pass through the collection-changed handler, which
 * wires or unwires each row's address and firmware events and disposes removed rows. After any
 * change to which rows exist, or to a row's address, duplicate-address counts are recomputed
 * across all rows. Dispose unsubscribes, asks a running refresh to stop and clears the rows.
 */
#region Using Directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Connect.Views.ProjectOverview.Drives;
using FenveZa.Connect.Views.ProjectOverview.Extensions;
using FenveZa.Connect.Views.ProjectOverview.Firmware;
using FenveZa.Connect.Views.ProjectOverview.Commands;
using FenveZa.Connect.Views.ProjectOverview.Events;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Services.UI.Views;
using FenveZa.Virgo.ProjectActivity.Constants;
using FenveZa.Virgo.ProjectActivity.Drives.Events;
using FenveZa.Virgo.ProjectActivity.Projects.Management;
using FenveZa.Virgo.ProjectActivity.UI;

using NLog;
#endregion

namespace FenveZa.Connect.Views.ProjectOverview.ViewModels
{
    /// <summary>
    /// This is the base viewmodel class for the project overview view.
    /// </summary>
    [Export("Connect.Views.ProjectOverview", typeof(IProjectWorkspaceView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ProjectOverviewViewModel : ViewModelBase, IProjectWorkspaceView
    {
        #region Embedded Types
        #endregion

        #region MEF Properties
        /// <summary>
        /// Injected by MEF. Its CurrentProject can be null, and every use here checks for that
        /// first.
        /// </summary>
        [Import]
        private IProjectManager _projectManager;
        /// <summary>
        /// Resolves commands by name, both in Initialise and when building the supported context
        /// commands.
        /// </summary>
        [Import]
        private ActivityShell.Commands.ICommandManager _commandManager;
        #endregion

        #region Private Fields
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Receives every firmware summary segment that a row reports as changed, so firmware
        /// versions can be tracked across all drives.
        /// </summary>
        private readonly FirmwareVersionManager _firmwareVersionManager;

        /// <summary>
        /// True while the background loop in RefreshDriveOverviews runs. The device and address
        /// handlers skip their own per-row Refresh while this flag or the stop flag is set.
        /// </summary>
        private bool _isRefreshing;
        /// <summary>
        /// Set by Dispose to ask the background loop to stop. The loop reads it after each drive,
        /// and clears it again once it has stopped.
        /// </summary>
        private bool _isRefreshStopping;

        /// <summary>
        /// Resolved once in Initialise and stays null before then. GetAvailableCommands filters
        /// this array on each right-click.
        /// </summary>
        private Command[] _supportedContextCommands;
        #endregion

        #region Constructor
        /// <summary>
        /// Initialise a new instance of the <see cref="ProjectOverviewViewModel"/> class.
        /// </summary>
        public ProjectOverviewViewModel()
        {
            // Subscribing in the constructor means the rows that Initialise later adds are already
            // wired to this view model.
            DriveOverviews = new ObservableCollection<DriveOverview>();
            DriveOverviews.CollectionChanged += OnDriveOverviews_CollectionChanged;

            _firmwareVersionManager = new FirmwareVersionManager();
        }
        #endregion

        #region Public Events
        /// <summary>
        /// This event is raised whenever the <see cref="Title"/> property changes.
        /// </summary>
        public event EventHandler TitleChanged;
        #endregion

        #region Public Fields
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the view title, this is used as the tab header.
        /// </summary>
        public string Title
        {
            get
            {
                return SR.ProjectOverview_Title;
            }
        }

        /// <summary>
        /// Gets or sets the view's unique identifier.
        /// </summary>
        public Guid UniqueId { get; set; }

        /// <summary>
        /// Gets or sets any associated object.
        /// </summary>
        public object AssociatedObject { get; set; }

        /// <summary>
        /// Gets a value that indicates whether the view has been initialised.
        /// </summary>
        public bool IsInitialised { get; private set; }

        /// <summary>
        /// Gets or sets the view info.
        /// </summary>
        public IViewInfo ViewInfo { get; set; }

        /// <summary>
        /// Gets or sets the arguments.
        /// </summary>
        public IDictionary<string, object> Arguments { get; set; }

        /// <summary>
        /// Gets the text for the Identity column header.
        /// </summary>
        public string ColumnHeaderIdentity
        {
            get
            {
                return SR.DriveProperty_Identity;
            }
        }

        /// <summary>
        /// Gets the text for the Drive column header.
        /// </summary>
        public string ColumnHeaderDrive
        {
            get
            {
                return SR.DriveProperty_Drive;
            }
        }

        /// <summary>
        /// Gets the text for the first Slot column header.
        /// </summary>
        public string ColumnHeaderSlot1
        {
            get
            {
                return SR.Slot_Numbered.FormatSafely("slot name", "Slot {0}", 1);
            }
        }

        /// <summary>
        /// Gets the text for the second Slot column header.
        /// </summary>
        public string ColumnHeaderSlot2
        {
            get
            {
                return SR.Slot_Numbered.FormatSafely("slot name", "Slot {0}", 2);
            }
        }

        /// <summary>
        /// Gets the text for the third Slot column header.
        /// </summary>
        public string ColumnHeaderSlot3
        {
            get
            {
                return SR.Slot_Numbered.FormatSafely("slot name", "Slot {0}", 3);
            }
        }

        /// <summary>
        /// Gets the text for the Onboard column header.
        /// </summary>
        public string ColumnHeaderOnboard
        {
            get
            {
                return SR.Slot_Onboard;
            }
        }

        /// <summary>
        /// Rows follow the device order of the project. This view model owns each row and disposes
        /// it when it leaves the collection.
        /// </summary>
        public ObservableCollection<DriveOverview> DriveOverviews { get; }

        private IEnumerable<Command> _contextMenuItemCommands;
        /// <summary>
        /// The setter replaces the whole sequence and raises PropertyChanged, so a bound menu
        /// rebinds to the new command list.
        /// </summary>
        public IEnumerable<Command> ContextMenuItemCommands
        {
            get
            {
                return _contextMenuItemCommands;
            }
            private set
            {
                _contextMenuItemCommands = value;
                RaisePropertyChanged("ContextMenuItemCommands");
            }
        }

        public Command UploadFromDriveCommand { get; private set; }

        public ICommand ResetDriveCommand { get; private set; }
        /// <summary>
        /// Holds two commands, one that resets connected drives and one that resets tripped drives.
        /// </summary>
        public ICommand[] ResetMultipleDrivesCommands { get; private set; }

        public ICommand RunUserProgramCommand { get; private set; }
        public ICommand StopUserProgramCommand { get; private set; }

        public ICommand ChangeAddressesCommand { get; private set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Initialises the view.
        /// </summary>
        public void Initialise()
        {
            Logger.Info("Initialising viewmodel");

            // Rows are built, and their background refresh started, before the project events are
            // subscribed and before the commands below exist.
            InitialiseDriveOverviews();

            // Subscribes only when a project is open; Dispose repeats the same check before
            // unsubscribing.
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
            ResetMultipleDrivesCommands = new ICommand[] {new ResetConnectedDrivesCommand(), new ResetTrippedDrivesCommand()};

            ChangeAddressesCommand = new ChangeAddressesCommand();

            // Must run before PopulateContextMenuItems is called, because GetAvailableCommands
            // iterates this array.
            _supportedContextCommands = CreateSupportedContextCommands();

            IsInitialised = true;
        }

        /// <summary>
        /// Returns a value indicating whether the view is open for the specified <paramref name="associatedObject"/> and <paramref name="arguments"/>.
        /// </summary>
        /// <param name="associatedObject">
        /// The object the view is associated with.
        /// </param>
        /// <param name="arguments">
        /// The arguments.
        /// </param>
        /// <returns>
        /// Returns a value indicating whether the view is open for the specified <paramref name="associatedObject"/> and <paramref name="arguments"/>.
        /// </returns>
        public bool IsOpenFor(object associatedObject, IDictionary<string, object> arguments)
        {
            // Compares by reference and ignores the arguments, so two views opened for the same
            // object report a match.
            return AssociatedObject == associatedObject;
        }

        public override void Dispose()
        {
            Logger.Info("Disposing of viewmodel");

            base.Dispose();

            // The background loop checks this flag after finishing each drive, then logs how far
            // it got and leaves the loop.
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

            // ClearDriveOverviews unwires and disposes every row, and it does so while the
            // collection handler is still attached.
            ClearDriveOverviews();
            DriveOverviews.CollectionChanged -= OnDriveOverviews_CollectionChanged;
        }

        /// <summary>
        /// Returns true only if at least one command applies. A null context clears the menu and
        /// returns false; otherwise the menu is filled with the commands that are available for the
        /// clicked target.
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
            // An empty array rather than null, so Any() and the menu binding still work.
            ContextMenuItemCommands = new Command[0];
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Clears first so that a repeat call does not add a second set of rows. Only devices that
        /// are IDrive get a row.
        /// </summary>
        private void InitialiseDriveOverviews()
        {
            ClearDriveOverviews();

            if (_projectManager.CurrentProject != null)
            {
                // Set the drive overview to display only drives in the active project.
                foreach (IDevice device in _projectManager.CurrentProject.Devices)
                {
                    var drive = device as IDrive;
                    if (drive != null)
                    {
                        var driveOverview = new DriveOverview(drive);
                        DriveOverviews.Add(driveOverview);
                    }
                }

                // Duplicate counts are computed before the refresh starts, so each row already has
                // its count when it is refreshed.
                FindDuplicateAddresses();

                RefreshAllDrives();
            }
        }

        private void RefreshAllDrives()
        {
            // The UI culture is copied into the task's thread, so text formatted during the
            // refresh uses the same language as the UI.
            var uiCulture = Thread.CurrentThread.CurrentUICulture;
            var task = new Task(() =>
                                    {
                                        Thread.CurrentThread.CurrentUICulture = uiCulture;
                                        RefreshDriveOverviews();
                                    });

            // Starts the task and does not wait for it, so Initialise returns while the drives are
            // still being refreshed.
            task.Start();
        }

        private void RefreshDriveOverviews()
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            // Takes a snapshot, so the loop walks a fixed set of rows even if the collection
            // changes on another thread during the refresh.
            var drives = DriveOverviews.ToArray();
            Logger.Debug(string.Format("Starting refresh of all {0} drives", drives.Length));

            _isRefreshing = true;
            // Clears any stale stop request before the loop starts.
            _isRefreshStopping = false;
            for (var i = 0; i < drives.Length; i++)
            {
                var driveOverview = drives[i];
                // Each row is initialised and then refreshed, one row at a time, in collection
                // order.
                driveOverview.Initialise();
                driveOverview.Refresh();

                if (_isRefreshStopping)
                {
                    Logger.Info(string.Format("Abandoned refresh of all drives after only {0} of {1} drives were processed ({2}ms).", i, drives.Length, stopwatch.ElapsedMilliseconds));
                    break;
                }
            }
            if (_isRefreshStopping)
            {
                // Clears the request after stopping early, so that later handler refreshes are not
                // blocked.
                _isRefreshStopping = false;
            }
            else
            {
                Logger.Debug(string.Format("Finished refresh of all {0} drives in {1}ms.", drives.Length, stopwatch.ElapsedMilliseconds));
            }
            _isRefreshing = false;

            stopwatch.Stop();
        }

        /// <summary>
        /// Groups the rows by address display text without the slot, then gives every row the size
        /// of its group. For example, drives at addresses A, A and B get counts 2, 2 and 1. Because
        /// it always runs over all rows, counts also drop again after a deletion.
        /// </summary>
        private void FindDuplicateAddresses()
        {
            Logger.Debug("Finding duplicate addresses.");

            foreach (var grouping in DriveOverviews.GroupBy(o => o.ProjectDrive.ConnectionSettings.Address.DisplayStringNoSlot))
            {
                var driveCount = grouping.Count();

                foreach (var driveOverview in grouping)
                {
                    driveOverview.AddressSegment.DriveCount = driveCount;
                    driveOverview.DuplicateAddressSegment.DriveCount = driveCount;
                }
            }
        }

        /// <summary>
        /// Resolves four command names in order, and that order becomes the menu order. A name that
        /// is not found is logged and skipped. If two names resolve to the same command object, it
        /// is added only once.
        /// </summary>
        private Command[] CreateSupportedContextCommands()
        {
            var commandKeys = new[]
                                  {
                                      "OpenDashboardCommand",
                                      "OpenSlotDashboardInProjectWorkspaceCommand",
                                      "RenameObject",
                                      "Project.IdentifyDriveCommand"
                                  };

            var result = new List<Command>();
            foreach (var commandKey in commandKeys)
            {
                var command = _commandManager.GetCommandByName(commandKey);
                if (command == null)
                {
                    Logger.Warn("Command '" + commandKey + "' not found.");
                }
                else if (result.Contains(command))
                {
                    Logger.Warn("Command '" + commandKey + "' specified more than once.");
                }
                else
                {
                    Logger.Debug("Added command '" + commandKey + "' to list of supported context commands.");
                    result.Add(command);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Container commands are skipped. RenameObject on a drive gets the row as its target, and
        /// every other case gets the clicked context. Target is written onto the shared command
        /// instance, so it keeps the last available target after the menu closes.
        /// </summary>
        private IEnumerable<Command> GetAvailableCommands(DriveOverview clickedDriveOverview, object clickedContext)
        {
            var result = new List<Command>();
            foreach (var command in _supportedContextCommands)
            {
                if (!(command is ContainerCommand))
                {
                    object target;
                    if ((command.Name == "RenameObject")
                        && (clickedContext is IDrive))
                    {
                        target = clickedDriveOverview;
                    }
                    else
                    {
                        target = clickedContext;
                    }

                    // Availability is checked in the project-tree command context, with this view
                    // model and the chosen target.
                    var contextWithTarget = command.CreateIsAvailableContext(ProjectIds.ProjectTreeCommandContext, this, target);
                    if (command.IsAvailable(contextWithTarget))
                    {
                        command.Target = target;
                        result.Add(command);
                    }
                }
            }
            return result;
        }

        private void ClearDriveOverviews()
        {
            // ObservableCollection.Clear raises a Reset event with no OldItems, so the handler is
            // first called by hand with a Remove event that lists every row; this unwires and
            // disposes each row.
            var oldItems = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, DriveOverviews);
            OnDriveOverviews_CollectionChanged(DriveOverviews, oldItems);

            DriveOverviews.Clear();
        }

        private void OnCurrentProject_DeviceAdded(object sender, DeviceAddedEventArgs e)
        {
            // Devices that are not drives get no row.
            var newDrive = e.NewDevice as IDrive;
            if (newDrive != null)
            {
                var driveOverview = new DriveOverview(newDrive);
                // The Add raises the collection handler, which wires the new row's events before
                // it is initialised.
                DriveOverviews.Add(driveOverview);

                driveOverview.Initialise();

                FindDuplicateAddresses();

                // While a full refresh is running or stopping, the new row is initialised but not
                // refreshed.
                if (!_isRefreshing && !_isRefreshStopping)
                {
                    driveOverview.Refresh();
                }
            }
        }

        private void OnCurrentProject_DeviceDeleted(object sender, DeviceDeletedEventArgs e)
        {
            var oldDevice = e.OldDevice;
            var drive = oldDevice as IDrive;
            if (drive != null)
            {
                // Finds the row by reference to the deleted drive. If no row matches, nothing
                // changes.
                var overview = DriveOverviews.FirstOrDefault(o => o.ProjectDrive == drive);
                if (overview != null)
                {
                    // Removing the row raises the collection handler, which unwires and disposes
                    // it.
                    DriveOverviews.Remove(overview);
                    FindDuplicateAddresses();
                }
            }
        }

        private void OnCurrentProject_DeviceReloaded(object sender, DeviceReloadedEventArgs e)
        {
            var newDrive = e.NewDevice as IDrive;
            if (newDrive != null)
            {
                try
                {
                    int? indexToRemove = null;
                    for (var i = 0; i < DriveOverviews.Count; i++)
                    {
                        // Matches the row by reference to the old device, not the new one.
                        if (DriveOverviews[i].ProjectDrive == e.OldDevice)
                        {
                            indexToRemove = i;
                            break;
                        }
                    }

                    if (indexToRemove.HasValue)
                    {
                        Logger.Debug(string.Format("Reloading drive {0} at index {1}.", newDrive.DisplayNameWithAddress, indexToRemove.Value));

                        var driveOverview = new DriveOverview(newDrive);

                        // Inserting at the same index keeps the drive's position in the list.
                        // RemoveAt disposes the old row through the handler, and Insert wires the
                        // new row.
                        DriveOverviews.RemoveAt(indexToRemove.Value);
                        DriveOverviews.Insert(indexToRemove.Value, driveOverview);

                        driveOverview.Initialise();

                        FindDuplicateAddresses();

                        if (!_isRefreshing && !_isRefreshStopping)
                        {
                            driveOverview.Refresh();
                        }
                    }
                    else
                    {
                        Logger.Warn("Failed to reload drive " + newDrive.DisplayNameWithAddress + " because there is no matching drive overview.");
                    }
                }
                catch (Exception exception)
                {
                    // Any failure while reloading is logged and not rethrown, so the rest of the
                    // project's event handling goes on.
                    Logger.Error(exception, "Failed to reload drive " + newDrive.DisplayNameWithAddress + ".");
                }
            }
        }

        private void OnDriveOverview_CommsAddressChanged(object sender, EventArgs e)
        {
            // Counts are recomputed across all rows, because one drive's new address can change
            // the counts of others. For example, moving one of two drives off address A drops the
            // remaining drive at A to 1.
            FindDuplicateAddresses();

            if (!_isRefreshing && !_isRefreshStopping)
            {
                var driveOverview = sender as DriveOverview;
                if (driveOverview != null)
                {
                    driveOverview.Refresh();
                }
            }
        }

        private void OnDriveOverviews_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removed rows are unwired and then disposed, so a disposed row no longer calls back
            // into this view model.
            if (e.OldItems != null)
            {
                foreach (var driveOverview in e.OldItems.OfType<DriveOverview>())
                {
                    driveOverview.CommsAddressChanged -= OnDriveOverview_CommsAddressChanged;

                    driveOverview.FirmwareSummarySegmentChanged -= OnDriveOverview_FirmwareSummarySegmentChanged;

                    driveOverview.Dispose();
                }
            }

            // Reset events carry neither OldItems nor NewItems; this is why ClearDriveOverviews
            // sends its own Remove event.
            if (e.NewItems != null)
            {
                foreach (var driveOverview in e.NewItems.OfType<DriveOverview>())
                {
                    driveOverview.CommsAddressChanged += OnDriveOverview_CommsAddressChanged;

                    driveOverview.FirmwareSummarySegmentChanged += OnDriveOverview_FirmwareSummarySegmentChanged;
                }
            }
        }

        private void OnDriveOverview_FirmwareSummarySegmentChanged(object sender, SegmentChangedEventArgs e)
        {
            if (sender is DriveOverview)
            {
                // Only firmware summary segments are passed to the manager; other segment types
                // are ignored.
                var firmwareVersionSegment = e.Segment as FirmwareSummarySegment;
                if (firmwareVersionSegment != null)
                {
                    _firmwareVersionManager.Update(firmwareVersionSegment);
                }
            }
        }
        #endregion

        #region Internal Fields
        #endregion

        #region Internal Properties
        #endregion

        #region Internal Methods
        #endregion

        #region Protected Methods
        #endregion
    }
}
