/*
 * Builds the grid row for one project drive: a set of display segments plus four slot overviews,
 * kept in step with both the project data (offline values) and a live DriveConnection (connected
 * values). The constructor creates every segment and gathers the drive and slot segments into one
 * array. That array is then used to number mismatch order, seed offline values and fill missing
 * captions. After that, events drive the updates: project property changes refresh single
 * segments, connection-setting changes replace the connection and refresh everything, and comms
 * changes are pushed to every segment and slot overview. The drive grid calls Initialise after
 * adding the row and Deactivate before dropping it, and Dispose detaches what the constructor
 * attached.
 */
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Connect.Views.ProjectOverview.Connections;
using FenveZa.Connect.Views.ProjectOverview.Events;
using FenveZa.Connect.Views.ProjectOverview.Segments;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Slots;
using FenveZa.Virgo.ProjectActivity.Constants;
using NLog;
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Windows.Threading;

namespace FenveZa.Connect.Views.ProjectOverview.Drives
{
    /// <summary>
    /// View model for one drive row that also acts as the rename target for that drive through
    /// IRenamable.
    /// </summary>
    public class DriveOverview : ViewModelBase, IRenamable
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Filled by IoC.SatisfyImports in the constructor; the Lazy wrapper means the command
        /// manager is first resolved when a double-click runs a command.
        /// </summary>
        [Import]
        private Lazy<ICommandManager> _commandManager;
        /// <summary>
        /// All drive segments in a fixed order, followed by each slot overview's segments in slot
        /// order 1 to 4; comms status, connected values and captions are pushed through this one
        /// array.
        /// </summary>
        private readonly OverviewSegment[] _overviewSegments;
        /// <summary>
        /// Slot overviews in slot order; index 0 is slot 1 and index 3 is the internal onboard
        /// slot.
        /// </summary>
        private readonly SlotOverview[] _slotOverviews;

        private bool _isSelected;

        /// <summary>
        /// Creates the connection before the name segment because that segment takes the
        /// connection. Segments are gathered before mismatch order, offline values and captions are
        /// applied to them.
        /// </summary>
        internal DriveOverview(IDrive drive)
        {
            //Satisfy MEF imports.
            IoC.SatisfyImports(this);

            //Log.
            Logger.Info("Creating drive overview for " + drive.DisplayNameWithAddress);

            //Cache fields.
            this.ProjectDrive = drive;

            //Create the drive connection.
            this.DriveConnection = new DriveConnection(drive);
            // Handlers attached here are detached again in Dispose, and the two connection
            // handlers also in Deactivate and whenever the connection is replaced.
            this.DriveConnection.ConnectedPropertyChanged += this.OnDriveConnection_ConnectedPropertyChanged;
            this.DriveConnection.HasActiveCommsChanged += this.OnDriveConnection_HasActiveCommsChanged;

            //Update to connection settings changes.
            this.ProjectDrive.ConnectionSettings.ConnectionSettingsChanged += this.OnProjectDrive_ConnectionSettingsChanged;

            //Update if offline data changes during multi-threaded refresh.
            this.ProjectDrive.PropertyChanged += this.OnDrive_PropertyChanged;
            // Slot changes on the project drive refresh only the slot overview whose number
            // matches.
            this.ProjectDrive.SlotChanged += this.OnProjectDrive_SlotChanged;

            //Build the segments.
            this.DriveNameSegment = new DriveNameSegment(this.ProjectDrive, this.DriveConnection);
            this.AddressSegment = new AddressSegment();
            this.DriveStatusSegment = new DriveStatusSegment(this.ProjectDrive);
            this.MismatchSegment = new MismatchSegment();
            this.DuplicateAddressSegment = new DuplicateAddressSegment();
            this.ProgramSegment = new DriveProgramSegment();
            this.ClassifierSegment = new DriveClassifierSegment();
            this.ModeSegment = new ModeSegment();
            this.ModelSegment = new ModelSegment();
            this.FirmwareSegment = new DriveFirmwareSegment();
            this.FirmwareSummarySegment = new DriveFirmwareSummarySegment();

            //Build the slot overviews.
            this.SlotOverview1 = new UserSlotOverview(1);
            this.SlotOverview2 = new UserSlotOverview(2);
            this.SlotOverview3 = new UserSlotOverview(3);
            this.SlotOverview4 = new InternalSlotOverview(); //Internal slots should not show drive slot addresses.

            //Build drive subset mismatch segment.
            var driveMismatchSegments = new IDualOverviewSegment[] { this.ClassifierSegment, this.ModeSegment }; //NOTE: Order is important.
            // The subset segment sums up mismatches of the classifier and mode segments under a
            // single drive label.
            this.DriveMismatchSegment = new SubsetMismatchSegment(Strings.SR.DriveProperty_Drive, driveMismatchSegments);

            //Build collections.
            OverviewSegment[] driveOverviewSegments =
            {
                this.DriveNameSegment,
                this.AddressSegment,
                this.DriveStatusSegment,
                this.MismatchSegment,
                this.DriveMismatchSegment,
                this.DuplicateAddressSegment,
                this.ProgramSegment,
                this.ClassifierSegment,
                this.ModeSegment,
                this.ModelSegment,
                this.FirmwareSegment,
                this.FirmwareSummarySegment
            };
            // Copied to a list so that the segments of each slot overview can be appended after
            // the drive segments.
            var overviewSegments = driveOverviewSegments.ToList();
            this._slotOverviews = new SlotOverview[] { this.SlotOverview1, this.SlotOverview2, this.SlotOverview3, this.SlotOverview4 };
            foreach (var slotOverview in this._slotOverviews)
            {
                // Each slot overview resolves its offline slot number from this drive before its
                // segments are added to the shared array.
                slotOverview.UpdateOfflineSlotNumber(this);
                // Slot segments are cast to OverviewSegment so they can share the array with the
                // drive segments.
                overviewSegments.AddRange(slotOverview.OverviewSegments.Cast<OverviewSegment>());
            }
            this._overviewSegments = overviewSegments.ToArray();

            //Sort the MismatchOrder.
            int order = 0;
            // Numbers dual segments 1, 2, 3… in array order, so drive segments always get lower
            // numbers than slot segments. For example, if the classifier and mode segments were
            // the only dual drive segments, they would get 1 and 2, and the first dual segment of
            // slot 1 would get 3.
            foreach (var segment in this._overviewSegments.OfType<IDualOverviewSegment>())
            {
                order++;
                segment.MismatchOrder = order;
                // Every mismatch change on a dual segment is routed to both mismatch summary
                // segments.
                segment.MismatchChanged += this.OnDualOverviewSegment_MismatchChanged;
            }

            //Set initial offline values.
            foreach (var offlineSegment in this._overviewSegments.OfType<IOfflineSegment>())
            {
                // OfflineDrive gives the stored offline copy when the drive is online, so offline
                // values never come from live data.
                offlineSegment.UpdateOfflineValue(this.OfflineDrive);
            }

            //Set initial captions - before connecting.
            foreach (var firmwareSummarySegment in this._overviewSegments.OfType<FirmwareSummarySegment>())
            {
                // Subscribes to every firmware summary segment in the array, including those of
                // slot overviews, so any of them can raise FirmwareSummarySegmentChanged.
                firmwareSummarySegment.ConnectedValueChanged += this.OnFirmwareSummarySegment_ConnectedValueChanged;
                firmwareSummarySegment.HasActiveCommsChanged += this.OnFirmwareSummarySegment_HasActiveCommsChanged;
            }
            foreach (var segment in this._overviewSegments)
            {
                // Only segments that have no caption yet are refreshed; segments whose caption was
                // already set are left as they are.
                if (segment.Caption != null) continue;
                Logger.Debug("Refreshing caption for " + segment.LogDescription);
                segment.Refresh();
            }
        }

        #region Events

        /// <summary>
        /// Raised after connection settings change and a new connection has been built, before the
        /// full refresh.
        /// </summary>
        public event EventHandler CommsAddressChanged;
        /// <summary>
        /// Relays either a connected-value change or a comms change from any firmware summary
        /// segment, with that segment as the argument.
        /// </summary>
        internal event EventHandler<SegmentChangedEventArgs> FirmwareSummarySegmentChanged;
        /// <summary>
        /// Raised by IsSelected with the device name of the drive's classifier.
        /// </summary>
        internal event EventHandler<DriveSelectionChangedEventArgs> SelectedChanged;

        #endregion

        #region Properties

        public DriveNameSegment DriveNameSegment { get; }

        public AddressSegment AddressSegment { get; }

        public DriveStatusSegment DriveStatusSegment { get; }

        public MismatchSegment MismatchSegment { get; }

        public SubsetMismatchSegment DriveMismatchSegment { get; }

        public DuplicateAddressSegment DuplicateAddressSegment { get; }

        public DriveProgramSegment ProgramSegment { get; }

        public ModeSegment ModeSegment { get; }

        public ModelSegment ModelSegment { get; }

        public DriveClassifierSegment ClassifierSegment { get; }

        public DriveFirmwareSegment FirmwareSegment { get; }

        public DriveFirmwareSummarySegment FirmwareSummarySegment { get; }

        public UserSlotOverview SlotOverview1 { get; }

        public UserSlotOverview SlotOverview2 { get; }

        public UserSlotOverview SlotOverview3 { get; }

        public InternalSlotOverview SlotOverview4 { get; }

        public bool IsSelected
        {
            get { return this._isSelected; }
            set
            {
                // Repeated assignments of the same value raise neither PropertyChanged nor
                // SelectedChanged.
                if (this._isSelected == value) return;
                this._isSelected = value;
                this.RaisePropertyChanged("IsSelected");
                this.OnDeviceSelectedChanged(new DriveSelectionChangedEventArgs(this.ProjectDrive.Classifier.DeviceName));
            }
        }

        public IDrive ProjectDrive { get; }

        /// <summary>
        /// Handlers must be moved to the new instance whenever it is replaced, as
        /// OnProjectDrive_ConnectionSettingsChanged does.
        /// </summary>
        internal DriveConnection DriveConnection { get; private set; } //NOTE: Recreated when the connection settings change.

        /// <summary>
        /// While the drive is online, offline values are read from its OfflineDrive; otherwise the
        /// project drive itself is the offline data.
        /// </summary>
        internal IDrive OfflineDrive => this.ProjectDrive.IsOnline ? this.ProjectDrive.OfflineDrive : this.ProjectDrive;

        #endregion

        #region Methods

        //  Lifecycle methods.

        /// <summary>
        /// Releases all resources used by the <see cref="DriveOverview"/> class.
        /// </summary>
        public override void Dispose()
        {
            // Detaches every handler the constructor attached and disposes the slot overviews,
            // then disposes whichever connection is current at that moment.
            base.Dispose();

            //Detach handlers.
            foreach (var firmwareSummarySegment in this._overviewSegments.OfType<FirmwareSummarySegment>())
            {
                firmwareSummarySegment.ConnectedValueChanged -= this.OnFirmwareSummarySegment_ConnectedValueChanged;
                firmwareSummarySegment.HasActiveCommsChanged -= this.OnFirmwareSummarySegment_HasActiveCommsChanged;
            }
            foreach (var slotOverview in this._slotOverviews)
            {
                slotOverview.Dispose();
            }
            this.ProjectDrive.ConnectionSettings.ConnectionSettingsChanged -= this.OnProjectDrive_ConnectionSettingsChanged;
            this.ProjectDrive.PropertyChanged -= this.OnDrive_PropertyChanged;
            this.ProjectDrive.SlotChanged -= this.OnProjectDrive_SlotChanged;
            foreach (var segment in this._overviewSegments.OfType<IDualOverviewSegment>())
            {
                segment.MismatchChanged -= this.OnDualOverviewSegment_MismatchChanged;
            }
            this.DriveConnection.HasActiveCommsChanged -= this.OnDriveConnection_HasActiveCommsChanged;
            this.DriveConnection.ConnectedPropertyChanged -= this.OnDriveConnection_ConnectedPropertyChanged;

            //Dispose.
            this.DriveConnection.Dispose();
        }

        /// <summary>
        /// Called by the drive grid after the drive overview has been added.
        /// </summary>
        internal void Initialise()
        {
            Logger.Debug("Initialising drive '" + this.ProjectDrive.DisplayNameWithAddress + "'.");

            // Starts the current connection; a connection created after a settings change is
            // initialised by that handler instead.
            this.DriveConnection.Initialise();

            Logger.Debug("Initialised drive '" + this.ProjectDrive.DisplayNameWithAddress + "'.");
        }

        /// <summary>
        /// Called by the drive grid before the drive overview has been dropped.
        /// </summary>
        internal void Deactivate()
        {
            // Only the connection and settings handlers are detached here, so a later settings
            // change no longer rebuilds the connection. Drive property and slot handlers stay
            // attached until Dispose.
            this.DriveConnection.ConnectedPropertyChanged -= this.OnDriveConnection_ConnectedPropertyChanged;
            this.DriveConnection.HasActiveCommsChanged -= this.OnDriveConnection_HasActiveCommsChanged;
            this.ProjectDrive.ConnectionSettings.ConnectionSettingsChanged -= this.OnProjectDrive_ConnectionSettingsChanged;
            this.DriveConnection.Deactivate();
        }

        /// <summary>
        /// Forces a thorough update of all segments.
        /// </summary>
        internal void Refresh()
        {
            //Log.
            Logger.Info("Refreshing drive '" + this.ProjectDrive.DisplayNameWithAddress + "'.");
            // Used only to report the refresh duration in the debug log.
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            //Define debug suffix.
            string onlineState = this.ProjectDrive.IsOnline ? "online" : "offline";
            string connectionState = this.DriveConnection.HasActiveComms ? "and connected" : "but not connected";
            string suffix = "project drive is " + onlineState + " " + connectionState;

            //Refresh the drive connection (if applicable).
            var triggeringOfflinePropertiesRefresh = this.AddressSegment.OfflineValue.IsBluetoothAddress && !this.ProjectDrive.IsOnline;
            if (!triggeringOfflinePropertiesRefresh)
            {
                //NOTE: For Bluetooth offline drives ensure all hardware devices are disconnected while refreshing offline
                //      properties then trigger a call to Deactivate() further down.
                this.DriveConnection.Refresh();
            }

            //Update connected slots.
            foreach (var slotOverview in this._slotOverviews)
            {
                // Runs after the connection refresh so each slot overview can match its slot
                // against the refreshed connection.
                slotOverview.UpdateConnectedSlotNumber(this);
            }

            //Refresh connection (if applicable).
            this.DriveConnection.RaiseConnectedPropertyChangedEvents(refreshAll: triggeringOfflinePropertiesRefresh);

            //End logging.
            stopWatch.Stop();
            Logger.Debug(string.Format("Refreshed drive '{0}': {1} ({2}ms).",
                this.ProjectDrive.DisplayNameWithAddress, suffix, stopWatch.ElapsedMilliseconds));

            //Deactivate now as we don't expect drive connections to supply Bluetooth USB adapters.
            if (this.AddressSegment.OfflineValue.IsBluetoothAddress)
            {
                this.Deactivate();
            }
        }

        /// <summary>
        /// Returns the project slot for a clicked slot segment or slot overview. Returns null when
        /// that slot number is unresolved or the drive has no such slot. Any other non-null context
        /// gives the drive itself, and a null context gives null.
        /// </summary>
        internal object FindClickedContext(object clickedDataContext)
        {
            object clickedContext = null;
            if (clickedDataContext != null)
            {
                //Allow an overview segment to be clicked.
                var slotSegment = clickedDataContext as ISlotSegment;
                if (slotSegment != null)
                {
                    if (slotSegment.OfflineSlotNumber.HasValue)
                    {
                        // Slot lookup uses the offline slot number, so the click resolves to the
                        // project's slot rather than a live one.
                        ISlot slot = this.ProjectDrive.Slot(slotSegment.OfflineSlotNumber.Value);
                        if (slot != null)
                        {
                            clickedContext = slot;
                        }
                    }
                }
                else
                {
                    //Allow a slot overview to be clicked.
                    var slotOverview = clickedDataContext as SlotOverview;
                    if (slotOverview != null)
                    {
                        if (slotOverview.OfflineSlotNumber.HasValue)
                        {
                            ISlot slot = this.ProjectDrive.Slot(slotOverview.OfflineSlotNumber.Value);
                            if (slot != null)
                            {
                                clickedContext = slot;
                            }
                        }
                    }
                    else
                    {
                        //Use the drive if neither a segment or slot was double-clicked.
                        clickedContext = ProjectDrive;
                    }
                }
            }
            return clickedContext;
        }

        /// <summary>
        /// Chooses a command by what was clicked. A slot segment or slot overview opens the slot
        /// dashboard, the drive name segment starts a rename of this object, and anything else,
        /// including null, opens the drive dashboard.
        /// </summary>
        internal void ExecuteDoubleClick(object clickedDataContext)
        {
            //Determine command type and context.
            string commandKey;
            CommandContext commandContext = null;
            var slotSegment = clickedDataContext as ISlotSegment;
            if (slotSegment != null)
            {
                commandKey = "OpenSlotDashboardInProjectWorkspaceCommand";
                if (slotSegment.OfflineSlotNumber.HasValue)
                {
                    ISlot slot = this.ProjectDrive.Slot(slotSegment.OfflineSlotNumber.Value);
                    if (slot != null)
                    {
                        // The context carries the workspace manager id, this overview as source
                        // and the slot as target.
                        commandContext = new CommandContext(ProjectIds.WorkspaceManager,
                            this, slot);
                    }
                }
            }
            else
            {
                var slotOverview = clickedDataContext as SlotOverview;
                if (slotOverview != null)
                {
                    commandKey = "OpenSlotDashboardInProjectWorkspaceCommand";
                    if (slotOverview.OfflineSlotNumber.HasValue)
                    {
                        ISlot slot = this.ProjectDrive.Slot(slotOverview.OfflineSlotNumber.Value);
                        if (slot != null)
                        {
                            commandContext = new CommandContext(ProjectIds.WorkspaceManager,
                                this, slot);
                        }
                    }
                }
                else
                {
                    if (clickedDataContext is DriveNameSegment)
                    {
                        commandKey = "RenameObject";
                        // This overview is passed as the target because it implements IRenamable.
                        commandContext = new CommandContext(ProjectIds.ProjectTreeCommandContext,
                            this, this);
                    }
                    else
                    {
                        commandKey = "OpenDashboardCommand";
                        commandContext = new CommandContext(ProjectIds.WorkspaceManager,
                            this, this.ProjectDrive);
                    }
                }
            }

            // A slot click whose slot cannot be resolved leaves the context null, so nothing runs.
            if (commandContext != null)
            {
                Command command = this._commandManager.Value.Commands[commandKey];
                // The command runs only when it is both available and executable for this context.
                if (command.IsAvailable(commandContext) && command.CanExecute(commandContext))
                {
                    command.Execute(commandContext);
                }
            }
        }

        /// <summary>
        /// Rebuilds the connection for new settings. Offline address values are updated first. The
        /// old connection is unsubscribed before it is disposed so its events stop reaching this
        /// overview. The new one is subscribed before Initialise, then listeners are notified and
        /// everything is refreshed.
        /// </summary>
        private void OnProjectDrive_ConnectionSettingsChanged(object sender, EventArgs e)
        {
            //Notify.
            Logger.Debug("Connection settings changed for project drive '" + this.ProjectDrive.DisplayNameWithAddress + "'.");

            //Update offline values.
            this.AddressSegment.UpdateOfflineValue(this.ProjectDrive);
            this.DuplicateAddressSegment.UpdateOfflineValue(this.ProjectDrive);

            //Safely dispose of the old connection.
            if (this.DriveConnection != null)
            {
                this.DriveConnection.ConnectedPropertyChanged -= this.OnDriveConnection_ConnectedPropertyChanged;
                this.DriveConnection.HasActiveCommsChanged -= this.OnDriveConnection_HasActiveCommsChanged;
                this.DriveConnection?.Dispose();
                this.DriveConnection = null;
            }

            //Create the new connection.
            this.DriveConnection = new DriveConnection(this.ProjectDrive);
            this.DriveConnection.ConnectedPropertyChanged += this.OnDriveConnection_ConnectedPropertyChanged;
            this.DriveConnection.HasActiveCommsChanged += this.OnDriveConnection_HasActiveCommsChanged;
            this.DriveConnection.Initialise();

            //Refresh the address segment.
            if (this.CommsAddressChanged != null)
            {
                this.CommsAddressChanged(this, new EventArgs());
            }

            //Refresh all segments.
            this.Refresh();
        }

        /// <summary>
        /// Updates offline values.
        /// </summary>
        private void OnDrive_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            //Update the offline value for the property changed (if it changed).
            OverviewSegment segment = null;
            // Only these four project properties map to a segment; any other property name leaves
            // the segment null and changes nothing.
            switch (e.PropertyName)
            {
                case "DisplayName":
                    segment = this.DriveNameSegment;
                    break;
                case "Mode":
                    segment = this.ModeSegment;
                    break;
                case "Model":
                    segment = this.ModelSegment;
                    break;
                case "FirmwareVersion":
                    segment = this.FirmwareSegment;
                    break;
            }

            //Update if a property changed (e.g. not for events that changed due to multi-threaded refresh).
            if (segment != null)
            {
                // The mapped segment is updated only if it takes offline values.
                IOfflineSegment offlineSegment = segment as IOfflineSegment;
                if (offlineSegment != null)
                {
                    offlineSegment.UpdateOfflineValue(this.OfflineDrive);
                }
            }
        }

        /// <summary>
        /// Ensure all segments reflect latest connection status.
        /// </summary>
        private void OnDriveConnection_HasActiveCommsChanged(object sender, EventArgs e)
        {
            //Get the drive connection.
            DriveConnection connection = sender as DriveConnection;
            // The sender is checked only for its type, so the event is handled for any
            // DriveConnection that raises it.
            if (connection != null)
            {
                bool hasActiveComms = connection.HasActiveComms;
                Logger.Debug(string.Format("Refreshing all segments due to change in comms active status to {0} at '{1}'.",
                    hasActiveComms, this.ProjectDrive.DisplayNameWithAddress));
                foreach (var slotOverview in this._slotOverviews)
                {
                    // Every slot overview and every segment gets the same flag, so all of them
                    // show one comms state.
                    slotOverview.HasActiveComms = hasActiveComms;
                }
                foreach (var segment in this._overviewSegments)
                {
                    segment.HasActiveComms = hasActiveComms;
                }
                // A full refresh runs only when comms become active; losing comms only updates the
                // flags.
                if (hasActiveComms)
                {
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Update overview segments with updated connection properties.
        /// </summary>
        private void OnDriveConnection_ConnectedPropertyChanged(object sender, ConnectedPropertyChangedEventArgs e)
        {
            // Every connected segment receives every changed property; each segment decides
            // whether the property concerns it.
            var connectedProperty = e.ConnectedProperty;
            foreach (var segment in this._overviewSegments.OfType<IConnectedSegment>())
            {
                segment.UpdateConnectedValue(connectedProperty);
            }
        }

        /// <summary>
        /// Refreshes the slot overview of the changed slot.
        /// </summary>
        private void OnProjectDrive_SlotChanged(object sender, SlotChangedEventArgs e)
        {
            //Log.
            Logger.Debug(string.Format("Slot {0} changed on drive '{1}'.", e.SlotNumber,
                this.ProjectDrive.DisplayNameWithAddress));

            //Update the slot overview.
            SlotOverview slotOverview = null;
            // Only slot numbers 1 to 4 map to an overview; any other number leaves it null and the
            // refresh is skipped.
            switch (e.SlotNumber)
            {
                case 1:
                    slotOverview = this.SlotOverview1;
                    break;
                case 2:
                    slotOverview = this.SlotOverview2;
                    break;
                case 3:
                    slotOverview = this.SlotOverview3;
                    break;
                case 4:
                    slotOverview = this.SlotOverview4;
                    break;
            }
            slotOverview?.Refresh(this);
        }

        /// <summary>
        /// Update mismatch segments statuses.
        /// </summary>
        private void OnDualOverviewSegment_MismatchChanged(object sender, EventArgs e)
        {
            //Update subset overviews.
            IDualOverviewSegment dualSegment = sender as IDualOverviewSegment;
            if (dualSegment != null)
            {
                // Both the overall mismatch segment and the drive subset segment are given the
                // changed segment; each decides whether it is relevant.
                this.MismatchSegment.UpdateMismatches(dualSegment);
                this.DriveMismatchSegment.UpdateMismatches(dualSegment);
            }
        }

        /// <summary>
        /// Notifies that a firmware summary segment changed.
        /// </summary>
        private void OnFirmwareSummarySegment_ConnectedValueChanged(object sender, EventArgs e)
        {
            //Notify drive firmware summary changed.
            var firmwareSummarySegment = sender as FirmwareSummarySegment;
            // The argument is the segment that changed, which may belong to a slot overview rather
            // than the drive.
            if (firmwareSummarySegment != null)
            {
                if (this.FirmwareSummarySegmentChanged != null)
                {
                    this.FirmwareSummarySegmentChanged(this, new SegmentChangedEventArgs(firmwareSummarySegment));
                }
            }
        }

        /// <summary>
        /// Notifies that a firmware summary segment changed.
        /// </summary>
        private void OnFirmwareSummarySegment_HasActiveCommsChanged(object sender, EventArgs e)
        {
            //Notify drive firmware summary changed.
            var firmwareSummarySegment = sender as FirmwareSummarySegment;
            // Uses the same event as a connected-value change, so listeners cannot tell the two
            // causes apart.
            if (firmwareSummarySegment != null)
            {
                if (this.FirmwareSummarySegmentChanged != null)
                {
                    this.FirmwareSummarySegmentChanged(this, new SegmentChangedEventArgs(firmwareSummarySegment));
                }
            }
        }

        private void OnDeviceSelectedChanged(DriveSelectionChangedEventArgs e)
        {
            if (this.SelectedChanged != null) this.SelectedChanged(this, e);
        }

        #endregion

        #region IRenamable

        /// <summary>
        /// Determines whether the drive can be renamed and gets its current name. If the drive has active comms
        /// the current name is that of the connected drive.
        /// </summary>
        public bool CanRename(out string currentName)
        {
            bool canRename;
            // With active comms, the connection decides whether renaming is allowed and supplies
            // the current name; offline, renaming is always allowed and the project name is
            // returned.
            if (this.DriveConnection.HasActiveComms)
            {
                canRename = this.DriveConnection.CanRename(out currentName);
            }
            else
            {
                currentName = this.ProjectDrive.DisplayName;
                canRename = true;
            }
            return canRename;
        }

        /// <summary>
        /// Determines whether the specified new name is valid.
        /// </summary>
        public bool IsValidName(string newName, out string errorMessage)
        {
            // Name validation always goes through the connection, with or without active comms.
            return this.DriveConnection.IsValidName(newName, out errorMessage);
        }

        /// <summary>
        /// Attempts to rename the device. Returns <c>true</c> if successful.
        /// </summary>
        public bool Rename(string newName)
        {
            //Log.
            Logger.Debug("Renaming drive '" + this.ProjectDrive.DisplayNameWithAddress
                + "' to '" + newName + "'.");

            //Rename on the device / load.
            bool renamed;
            // With active comms, the project name, and the offline copy when online, is set before
            // the device rename is attempted. The result comes from the connection's Rename.
            if (this.DriveConnection.HasActiveComms)
            {
                //Indicate name is in temporary state.
                this.DriveNameSegment.IsRenaming = true;

                //Set the name immediately. If it throws up connected drive naming slot validation then connected value will be reset.
                this.ProjectDrive.DisplayName = newName;

                //Refresh the offline value.
                if (this.ProjectDrive.IsOnline)
                {
                    this.OfflineDrive.DisplayName = newName;
                }

                //Rename the connected drive.
                renamed = this.DriveConnection.Rename(newName);

                //Refresh the name segment once the displayed name is updated and it no longer requires extra space to display the *.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action(delegate
                {
                    //Refresh the drive name.
                    this.DriveNameSegment.IsRenaming = false;
                    // Runs after IsRenaming is cleared so the refreshed segment no longer reserves
                    // space for the marker.
                    this.DriveNameSegment.Refresh();

                    //In case a slot name of the same name already exists, drive names must be unique.
                    this.MismatchSegment.Refresh();

                    Logger.Debug("Renamed connected drive to '" + newName + "'.");
                }));
            }
            else
            {
                //Just rename the drive.
                this.ProjectDrive.DisplayName = newName;
                // An offline rename only changes the project data, so it always reports success.
                renamed = true;
                Logger.Debug("Renamed offline drive to '" + newName + "'.");
            }
            return renamed;
        }

        #endregion
    }
}
