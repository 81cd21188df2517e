using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using System.Windows.Threading;
using FenveZa.ActivityShell.Application.Objects;
using FenveZa.ActivityShell.Commands;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Connect.Views.ProjectOverview.Connections;
using FenveZa.Connect.Views.ProjectOverview.ConnectionProperties.Base;
using FenveZa.Connect.Views.ProjectOverview.Events;
using FenveZa.Connect.Views.ProjectOverview.Segments;
using FenveZa.Connect.Views.ProjectOverview.Segments.Base;
using FenveZa.Connect.Views.ProjectOverview.Strings;
using FenveZa.Core;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Slots;
using FenveZa.Virgo.ProjectActivity.Constants;
using NLog;

namespace FenveZa.Connect.Views.ProjectOverview.Drives
{
    /// <summary>
    /// Display the properties comparison of one Project/Connect drive pair
    /// </summary>
    public class DriveOverview : ViewModelBase, IRenamable
    {
        #region static members

        /// <summary>
        /// Logger for this class
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region imported members

        /// <summary>
        /// Imported command manager
        /// </summary>
        [Import] private Lazy<ICommandManager> _commandManager;

        #endregion

        #region varable members

        /// <summary>
        /// Array of all the overview segments in this drive overview
        /// </summary>
        private readonly OverviewSegment[] _overviewSegments;

        /// <summary>
        /// Array of the slot overviews in this drive overview
        /// </summary>
        private readonly SlotOverview[] _slotOverviews;

        /// <summary>
        /// Whether the project drive was online when this overview was created.
        /// </summary>
        private bool _isOnline;


        #endregion

        #region events

        /// <summary>
        /// Raised when the a drive's comms address is changed 
        /// </summary>
        public event EventHandler CommsAddressChanged;

        /// <summary>
        /// Raised when a firmware summary segment on this drive has changed
        /// </summary>
        internal event EventHandler<SegmentChangedEventArgs> FirmwareSummarySegmentChanged;

        #endregion

        #region constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="drive">The drive</param>
        internal DriveOverview(IDrive drive)
        {
            // Imports must be satisfied first so that _commandManager is set before any handler or
            // command can run.
            IoC.SatisfyImports(this);

            Logger.Info("Creating drive overview for " + drive.DisplayNameWithAddress);

            ProjectDrive = drive;

            // The connection is built from the project drive, so it exists before any segment is
            // created or populated.
            DriveConnection = new DriveConnection(drive);

            DriveConnection.ConnectedPropertyChanged += OnDriveConnection_ConnectedPropertyChanged;
            DriveConnection.HasActiveCommsChanged += OnDriveConnection_HasActiveCommsChanged;

            // Subscribe to the drive's connection settings changed event
            ProjectDrive.ConnectionSettings.ConnectionSettingsChanged += OnProjectDrive_ConnectionSettingsChanged;

            // Subscribe to the drive's property changed event
            ProjectDrive.PropertyChanged += OnDrive_PropertyChanged;

            // Subscribe to the drive's slot changed event
            ProjectDrive.SlotChanged += OnProjectDrive_SlotChanged;

            // Take a copy of the drive's online state
            // We need this here because even if the .IsOnline property becomes false, we will want to ignore this at times so that
            // we can still compare our drive's value against its offline version.
            _isOnline = ProjectDrive.IsOnline;

            // The drive segments need to be created here so they can be bound to in a datatemplate when the elements are rendered
            DriveNameSegment = new DriveNameSegment(ProjectDrive);
            // These segments start empty; their offline values are filled in further down, once
            // every segment is in _overviewSegments.
            AddressSegment = new AddressSegment();
            DriveStatusSegment = new DriveStatusSegment(ProjectDrive);
            MismatchSegment = new MismatchSegment();

            DuplicateAddressSegment = new DuplicateAddressSegment();
            ProgramSegment = new DriveProgramSegment();
            ClassifierSegment = new DriveClassifierSegment();
            ModeSegment = new ModeSegment();
            ModelSegment = new ModelSegment();
            FirmwareSegment = new DriveFirmwareSegment();
            FirmwareSummarySegment = new DriveFirmwareSummarySegment();
            SlotOverview1 = new UserSlotOverview(1);
            SlotOverview2 = new UserSlotOverview(2);
            SlotOverview3 = new UserSlotOverview(3);
            SlotOverview4 = new InternalSlotOverview();
            // This segment summarises mismatches from the classifier and mode segments only, so
            // both must be created before it.
            DriveMismatchSegment = new SubsetMismatchSegment(SR.DriveProperty_Drive, new IDualOverviewSegment[] { ClassifierSegment, ModeSegment });

            // WARNING: Do NOT add segments unless you also add their related setting in OverviewSettings.

            // We want to iterate these segments in this exact order, regardless of whether we are online or offline. The reason for this is
            // because it takes quite a bit of time to find an object in a collection, so we want to maximise our chance of finding the object
            // from the front of the collection, and the mismatch segment must be after the ModeSegment and before the ProgramSegment.
            OverviewSegment[] segments =
                            new OverviewSegment[] 
                                {
                                    DriveNameSegment, 
                                    AddressSegment, 
                                    DriveStatusSegment, 
                                    MismatchSegment,
                                    DriveMismatchSegment,
                                    DuplicateAddressSegment, 
                                    ProgramSegment, 
                                    ClassifierSegment,
                                    ModeSegment,
                                    ModelSegment, 
                                    FirmwareSegment, 
                                    FirmwareSummarySegment
                                };

            // This is a list of drive overview segments, which later includes the slot overview segments.
            var overviewSegments = new List<OverviewSegment>();

            // Immediately add the drive segments - we must preserve the order as above so that the segments are populated in the order that we want.
            overviewSegments.AddRange(segments);

            // These slot overview segments will be added to the overview segments variable after this
            _slotOverviews = new SlotOverview[] { SlotOverview1, SlotOverview2, SlotOverview3, SlotOverview4 };

            foreach (SlotOverview slotOverview in _slotOverviews)
            {
                // The offline slot number must be set before the slot's segments are collected,
                // because later offline updates and click handling rely on it.
                slotOverview.UpdateOfflineSlotNumber(this);
                // Slot segments go after the drive segments, so the mismatch order numbers given
                // below continue from the drive segments into slots 1 to 4.
                overviewSegments.AddRange(slotOverview.OverviewSegments.Cast<OverviewSegment>());
            }

            // Convert this list to a fixed array so we save time when iterating it later
            _overviewSegments = overviewSegments.ToArray();

            // Set the order that this segment will be compared when matching mismatches
            int mismatchOrder = 0;

            // Numbering starts at 1 and follows array order. For example, if the first three dual
            // segments are found at positions 5, 8 and 9, they get orders 1, 2 and 3.
            foreach (IDualOverviewSegment dualSegment in _overviewSegments.OfType<IDualOverviewSegment>())
            {
                mismatchOrder++;
                dualSegment.MismatchOrder = mismatchOrder;
                dualSegment.MismatchChanged += OnDualOverviewSegment_MismatchChanged;
            }

            foreach (IOfflineSegment offlineSegment in _overviewSegments.OfType<IOfflineSegment>())
            {
                // OfflineDrive is read anew on each pass, so it picks up ProjectDrive itself when
                // the drive is already offline.
                offlineSegment.UpdateOfflineValue(OfflineDrive);
            }

            // Set up the firmware and optimisation summaries
            foreach (FirmwareSummarySegment segment in _overviewSegments.OfType<FirmwareSummarySegment>())
            {
                // Both events are passed on as FirmwareSummarySegmentChanged, so listeners hear
                // about comms changes as well as value changes.
                segment.ConnectedValueChanged += OnFirmwareSummarySegment_ConnectedValueChanged;
                segment.HasActiveCommsChanged += OnFirmwareSummarySegment_HasActiveCommsChanged;
            }

            // This is an ugly solution that results in two comparison profile events for each drive overview refresh.
            // But we want to display the captions from the start, not the captions that are generated when we refresh.
            // The reason for this is because the refresh occurs only when the drive is expanded, and the captions will always
            // be empty when the drive is collapsed.
            foreach (OverviewSegment segment in _overviewSegments)
            {
                // Captions are generated in the parent segment class, so we invoke a refresh
                if (segment.Caption == null)
                {
                    Logger.Debug("Refreshing caption for " + segment.LogDescription);
                    // Only segments that have no caption yet are refreshed, so building the
                    // overview does not refresh every segment.
                    segment.Refresh();
                }
            }
        }

        #endregion

        #region public properties

        /// <summary>
        /// Drive name overview segment
        /// </summary>
        public DriveNameSegment DriveNameSegment { get; private set; }

        /// <summary>
        /// Address overview segment
        /// </summary>
        public AddressSegment AddressSegment { get; private set; }

        /// <summary>
        /// The status segment
        /// </summary>
        public DriveStatusSegment DriveStatusSegment { get; private set; }

        /// <summary>
        /// Mismatch summary overview segment
        /// </summary>
        public MismatchSegment MismatchSegment { get; private set; }

        /// <summary>
        /// Drive mismatch summary overview segment
        /// </summary>
        public SubsetMismatchSegment DriveMismatchSegment { get; private set; }

        /// <summary>
        /// Drive duplicate address summary overview segment
        /// </summary>
        public DuplicateAddressSegment DuplicateAddressSegment { get; private set; }

        /// <summary>
        /// Program overview segment
        /// </summary>
        public DriveProgramSegment ProgramSegment { get; private set; }

        /// <summary>
        /// Mode overview segment
        /// </summary>
        public ModeSegment ModeSegment { get; private set; }
        
        /// <summary>
        /// Model overview segment
        /// </summary>
        public ModelSegment ModelSegment { get; private set; }

        /// <summary>
        /// Classifier overview segment
        /// </summary>
        public DriveClassifierSegment ClassifierSegment { get; private set; }

        /// <summary>
        /// Firmware overview segment
        /// </summary>
        public DriveFirmwareSegment FirmwareSegment { get; private set; }

        /// <summary>
        /// Gets the firmware version summary overview segment
        /// </summary>
        public DriveFirmwareSummarySegment FirmwareSummarySegment { get; private set; }

        /// <summary>
        /// Slot one overview segment
        /// </summary>
        public UserSlotOverview SlotOverview1 { get; private set; }
        
        /// <summary>
        /// Slot two overview segment
        /// </summary>
        public UserSlotOverview SlotOverview2 { get; private set; }

        /// <summary>
        /// Slot three overview segment
        /// </summary>
        public UserSlotOverview SlotOverview3 { get; private set; }

        /// <summary>
        /// Slot four overview segment
        /// </summary>
        public InternalSlotOverview SlotOverview4 { get; private set; }

        /// <summary>
        /// Gets the drive in ProjectDevices
        /// </summary>
        public IDrive ProjectDrive { get; private set; }

        /// <summary>
        /// Gets the connection knowledge for the drive
        /// </summary>
        internal DriveConnection DriveConnection { get; private set; }

        /// <summary>
        /// Gets a reference to our offline drive.  If we are already offline then this will be our ProjectDrive.
        /// </summary>
        /// <value>The offline drive.</value>
        internal IDrive OfflineDrive
        {
            get
            {
                // If we are already offline then our ProjectDrive is our offline drive - if we try to retrieve it we will 
                // cause the drive to create another offline drive, which is less than optimal.
                if (!ProjectDrive.IsOnline)
                {
                    // When IsOnline is false, this returns ProjectDrive itself instead of asking
                    // it for an offline drive.
                    return ProjectDrive;
                }

                return ProjectDrive.OfflineDrive;
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Dispose of all drive managed resources
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            // Handlers are removed in the reverse of the subscription order, so no event reaches a
            // half-disposed overview.
            foreach (FirmwareSummarySegment segment in _overviewSegments.OfType<FirmwareSummarySegment>())
            {
                segment.ConnectedValueChanged -= OnFirmwareSummarySegment_ConnectedValueChanged;
                segment.HasActiveCommsChanged -= OnFirmwareSummarySegment_HasActiveCommsChanged;
            }

            // This will also Dispose() of all its child slot overviews
            foreach (SlotOverview slotOverview in _slotOverviews)
            {
                slotOverview.Dispose();
            }

            ProjectDrive.ConnectionSettings.ConnectionSettingsChanged -= OnProjectDrive_ConnectionSettingsChanged;
            ProjectDrive.PropertyChanged -= OnDrive_PropertyChanged;
            ProjectDrive.SlotChanged -= OnProjectDrive_SlotChanged;

            // Unsubscribe all the dual segments
            foreach (IDualOverviewSegment dualOverviewSegment in _overviewSegments.OfType<IDualOverviewSegment>())
            {
                dualOverviewSegment.MismatchChanged -= OnDualOverviewSegment_MismatchChanged;
            }

            DriveConnection.HasActiveCommsChanged -= OnDriveConnection_HasActiveCommsChanged;
            DriveConnection.ConnectedPropertyChanged -= OnDriveConnection_ConnectedPropertyChanged;

            // DriveConnection may have been replaced by OnProjectDrive_ConnectionSettingsChanged;
            // this disposes whichever one is current.
            DriveConnection.Dispose();
        }

        /// <summary>
        /// Initialises the drive overview, including setting up comms bindings
        /// </summary>
        internal void Initialise()
        {
            Logger.Debug("Initialising drive '" + ProjectDrive.DisplayNameWithAddress + "'.");

            DriveConnection.Initialise();

            Logger.Debug("Initialised drive '" + ProjectDrive.DisplayNameWithAddress + "'.");
        }

        /// <summary>
        /// Refreshes the drive comparison.
        /// </summary>
        internal void Refresh()
        {
            Logger.Info("Refreshing drive '" + ProjectDrive.DisplayNameWithAddress + "'.");

            var timer = new Stopwatch();
            timer.Start();

            // This note only feeds the final log line and has no effect on the refresh.
            string onlineVerbage = ProjectDrive.IsOnline ? "online" : "offline";
            string connectedVerbage = DriveConnection.HasActiveComms ? "and connected" : "but not connected";
            string refreshNote = "project drive is " + onlineVerbage + " " + connectedVerbage;

            DriveConnection.Refresh();

            foreach (SlotOverview slotOverview in _slotOverviews)
            {
                // Connected slot numbers must be updated before connected-property events are
                // raised, because the firmware comparison depends on correct slot numbers.
                slotOverview.UpdateConnectedSlotNumber(this);
            }

            // We need to call this at the end of all the refresh code because if we call it cause the firmware segments to raise a comparison event, asking for a refresh.
            // This is bad because it would cause another refresh event. The firm segment comparison also relies on a correct offline slot number.
            DriveConnection.RaiseConnectedPropertyChangedEvents();

            timer.Stop();

            Logger.Debug(string.Format("Refreshed drive '{0}': {1} ({2}ms).", ProjectDrive.DisplayNameWithAddress, refreshNote, timer.ElapsedMilliseconds));
        }

        /// <summary>
        /// Finds the context to return when the drive is clicked.
        /// </summary>
        /// <param name="clickedDataContext">The clicked data context.</param>
        internal object FindClickedContext(object clickedDataContext)
        {
            object context = null;

            // Null input gives a null context. A slot click gives the slot, or null if that slot
            // is missing; any other click gives the drive.
            if (clickedDataContext != null)
            {
                // If we have clicked on a slot segment then return the overview to our open slot command. Otherwise we return our drive.
                var slotSegment = clickedDataContext as ISlotSegment;
                if (slotSegment != null)
                {
                    if (slotSegment.OfflineSlotNumber.HasValue)
                    {
                        // Slots are looked up by their offline number, so a slot that exists only
                        // on the connected drive resolves to nothing.
                        ISlot slot = ProjectDrive.Slot(slotSegment.OfflineSlotNumber.Value);

                        if (slot != null)
                        {
                            context = slot;
                        }
                    }
                }
                else
                {
                    var slotOverview = clickedDataContext as SlotOverview;
                    if (slotOverview != null)
                    {
                        if (slotOverview.OfflineSlotNumber.HasValue)
                        {
                            ISlot slot = ProjectDrive.Slot(slotOverview.OfflineSlotNumber.Value);

                            if (slot != null)
                            {
                                context = slot;
                            }
                        }
                    }
                    else
                    {
                        context = ProjectDrive;
                    }
                }
            }

            return context;
        }

        /// <summary>
        /// Executes a double click (or single click/Enter) on the drive overview.
        /// </summary>
        /// <param name="clickedDataContext">The clicked data context.</param>
        internal void ExecuteDoubleClick(object clickedDataContext)
        {
            // commandName is assigned in every branch, but the command is run only when a context
            // was built, so a click on a missing slot does nothing.
            string commandName;
            CommandContext commandContext = null;

            var slotSegment = clickedDataContext as ISlotSegment;
            if (slotSegment != null)
            {
                commandName = "OpenSlotDashboardInProjectWorkspaceCommand";
                if (slotSegment.OfflineSlotNumber.HasValue)
                {
                    ISlot slot = ProjectDrive.Slot(slotSegment.OfflineSlotNumber.Value);

                    if (slot != null)
                    {
                        commandContext = new CommandContext(ProjectIds.WorkspaceManager, this, slot);
                    }
                }
            }
            else
            {
                var slotOverview = clickedDataContext as SlotOverview;
                if (slotOverview != null)
                {
                    commandName = "OpenSlotDashboardInProjectWorkspaceCommand";
                    if (slotOverview.OfflineSlotNumber.HasValue)
                    {
                        ISlot slot = ProjectDrive.Slot(slotOverview.OfflineSlotNumber.Value);

                        if (slot != null)
                        {
                            commandContext = new CommandContext(ProjectIds.WorkspaceManager, this, slot);
                        }
                    }
                }
                else if (clickedDataContext is DriveNameSegment)
                {
                    commandName = "RenameObject";
                    // Rename uses this overview as the target, so the IRenamable members below
                    // handle it instead of the drive.
                    commandContext = new CommandContext(ProjectIds.ProjectTreeCommandContext, this, this);
                }
                else
                {
                    commandName = "OpenDashboardCommand";
                    commandContext = new CommandContext(ProjectIds.WorkspaceManager, this, ProjectDrive);
                }
            }

            if (commandContext != null)
            {
                // The command name must be registered, or the indexer lookup fails; the command
                // then runs only if it is both available and can execute.
                Command command = _commandManager.Value.Commands[commandName];

                if (command.IsAvailable(commandContext) && command.CanExecute(commandContext))
                {
                    command.Execute(commandContext);
                }
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Handles the <see cref="ConnectionSettingsChanged"/> event of the <see cref="IDevice.ConnectionSettings"/> property.
        /// We need to assume that when the connection settings are changed, the drive address might have changed as well.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void OnProjectDrive_ConnectionSettingsChanged(object sender, EventArgs e)
        {
            Logger.Debug("Connection settings changed for project drive '" + ProjectDrive.DisplayNameWithAddress + "'.");

            // Refresh the address segment values - these will update offline segment text, triggering a comparison
            AddressSegment.UpdateOfflineValue(ProjectDrive);
            // The address and duplicate-address segments are updated before the connection is
            // rebuilt, so the offline side already shows the new address.
            DuplicateAddressSegment.UpdateOfflineValue(ProjectDrive);

            // We need to re-create the drive connection.
            if (DriveConnection != null)
            {
                // Handlers are removed before disposal so the old connection cannot call back into
                // this overview.
                DriveConnection.ConnectedPropertyChanged -= OnDriveConnection_ConnectedPropertyChanged;
                DriveConnection.HasActiveCommsChanged -= OnDriveConnection_HasActiveCommsChanged;

                DriveConnection?.Dispose();

                DriveConnection = null;
            }

            DriveConnection = new DriveConnection(ProjectDrive);

            DriveConnection.ConnectedPropertyChanged += OnDriveConnection_ConnectedPropertyChanged;
            DriveConnection.HasActiveCommsChanged += OnDriveConnection_HasActiveCommsChanged;

            // The new connection must be initialised before listeners re-subscribe and before
            // Refresh runs against it.
            DriveConnection.Initialise();

            // Raise the comms address changed event - the ProjectDriveAndClassifierOverview will then handle this event and re-subscribe to all
            // the drive and slot event handlers, including this one.
            CommsAddressChanged?.Invoke(this, new EventArgs());

            // Now just invoke a refresh on the drive
            Refresh();
        }

        /// <summary>
        /// Handles the <see cref="INotifyPropertyChanged.PropertyChanged"/> event of the project drive.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void OnDrive_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OverviewSegment overviewSegment;

            switch (e.PropertyName)
            {
                // Only these property names lead to updates; any other name is ignored.
                case "DisplayName":
                    overviewSegment = DriveNameSegment;
                    break;
                case "Mode":
                    overviewSegment = ModeSegment;
                    break;
                case "Model":
                    overviewSegment = ModelSegment;
                    break;
                case "FirmwareVersion":
                    overviewSegment = FirmwareSegment;
                    break;
                default:
                    overviewSegment = null;
                    break;
            }

            // Update the segment if it's relevant
            if (overviewSegment != null)
            {
                IOfflineSegment offlineSeg = overviewSegment as IOfflineSegment;
                if (offlineSeg != null)
                {
                    // The value is taken from OfflineDrive so it is compared against the offline
                    // copy even while the project drive is online.
                    offlineSeg.UpdateOfflineValue(OfflineDrive);
                }
            }
        }

        /// <summary>
        /// Handles the case when the HasActiveComms status has changed. Almost all other code is directly bound to 
        /// this property.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnDriveConnection_HasActiveCommsChanged(object sender, EventArgs e)
        {
            DriveConnection conn = sender as DriveConnection;

            if(conn != null)
            {
                bool hasActiveComms = conn.HasActiveComms;

                Logger.Debug(string.Format("Refreshing all segments due to change in comms active status to {0} at '{1}'.", 
                    hasActiveComms, ProjectDrive.DisplayNameWithAddress));

                // Pass the value to the child items which are not directly bound to the change
                foreach (SlotOverview slotOverview in _slotOverviews)
                {
                    // Slots and segments are told of the new state before any refresh, so the
                    // refresh below sees them as connected.
                    slotOverview.HasActiveComms = hasActiveComms;
                }

                foreach (OverviewSegment overviewSegment in _overviewSegments)
                {
                    overviewSegment.HasActiveComms = hasActiveComms;
                }

                // Must refresh BEFORE updating the connected value, because connected value comparisons need the segment to be connected
                // to run their comparison
                if (hasActiveComms)
                {
                    // Losing comms does not trigger a refresh; segments only receive the new
                    // HasActiveComms flag.
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Handles the <see cref="IConnectedProperty.ConnectedValueChanged"/> event of the <see cref="IConnectedProperty.ConnectedPropertyChangedEvent"/>.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void OnDriveConnection_ConnectedPropertyChanged(object sender, ConnectedPropertyChangedEventArgs e)
        {
            IConnectedProperty connectedProperty = e.ConnectedProperty;

            // Update the caption on the connected PROPERTIES' associated segments
            foreach (IConnectedSegment connectedSegment in _overviewSegments.OfType<IConnectedSegment>())
            {
                // Every connected segment gets every changed property, so each one must ignore
                // properties that do not belong to it.
                connectedSegment.UpdateConnectedValue(connectedProperty);
            }
        }

        /// <summary>
        /// Handles the case when a slot on the drive has changed.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SlotChangedEventArgs"/> instance containing the event data.</param>
        private void OnProjectDrive_SlotChanged(object sender, SlotChangedEventArgs e)
        {
            Logger.Debug(string.Format("Slot {0} changed on drive '{1}'.", e.SlotNumber, ProjectDrive.DisplayNameWithAddress));

            SlotOverview slotOverview;

            switch (e.SlotNumber)
            {
                // Slot numbers 1 to 4 map to the four overviews; any other number is ignored.
                case 1:
                    slotOverview = SlotOverview1;
                    break;
                case 2:
                    slotOverview = SlotOverview2;
                    break;
                case 3:
                    slotOverview = SlotOverview3;
                    break;
                case 4:
                    slotOverview = SlotOverview4;
                    break;
                default:
                    slotOverview = null;
                    break;
            }

            // Note that we just try to refresh for any changes, whether they are within a slot or not, because some slots could have been removed or changed.
            slotOverview?.Refresh(this);
        }

        /// <summary>
        /// Handles the case when a drive overview segment's mismatch status has changed - we must update the mismatch description.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnDualOverviewSegment_MismatchChanged(object sender, EventArgs e)
        {
            IDualOverviewSegment segment = sender as IDualOverviewSegment;

            if (segment != null)
            {
                // Both summaries are updated for every segment; DriveMismatchSegment covers only
                // its own subset.
                MismatchSegment.UpdateMismatches(segment);
                DriveMismatchSegment.UpdateMismatches(segment);
            }
        }

        /// <summary>
        /// Handles the EventHandle for the firmware summary segment and export this event 
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnFirmwareSummarySegment_ConnectedValueChanged(object sender, EventArgs e)
        {
            FirmwareSummarySegment segment = sender as FirmwareSummarySegment;

            if (segment != null)
            {
                FirmwareSummarySegmentChanged?.Invoke(this, new SegmentChangedEventArgs(segment));
            }
        }

        /// <summary>
        /// Handles the <see cref="FirmwareSummarySegment.HasActiveCommsChanged"/> event, this event will raised by the segment of this drive only it contains the firmware summary
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnFirmwareSummarySegment_HasActiveCommsChanged(object sender, EventArgs e)
        {
            FirmwareSummarySegment segment = sender as FirmwareSummarySegment;

            if (segment != null)
            {
                FirmwareSummarySegmentChanged?.Invoke(this, new SegmentChangedEventArgs(segment));
            }
        }

        #endregion

        #region IRenamable interface implementation

        /// <summary>
        /// Determines whether this instance can be renamed, and returns the current name of the instance.
        /// In a rename context.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance can be renamed; otherwise, <c>false</c>.
        /// </returns>
        /// <param name="currentName">The name of this instance.</param>
        public bool CanRename(out string currentName)
        {
            bool canRename;

            // We are able to rename offline drives
            if (DriveConnection.HasActiveComms)
            {
                // When connected, the connection decides whether a rename is allowed and what the
                // current name is.
                canRename = DriveConnection.CanRename(out currentName);
            }
            else
            {
                currentName = ProjectDrive.DisplayName;
                // Without active comms, a rename is always allowed and the current name is the
                // project name.
                canRename = true;
            }

            return canRename;
        }

        /// <summary>
        /// Determines whether [is valid name] [the specified new name].
        /// </summary>
        /// <param name="newName">The new name.</param>
        /// <param name="errorMessage">The error message is there is an error.</param>
        /// <returns>
        /// <c>true</c> if the name is valid, <c>false</c> otherwise.
        /// </returns>
        public bool IsValidName(string newName, out string errorMessage)
        {
            // Names are checked through the connection whether or not comms are active.
            return DriveConnection.IsValidName(newName, out errorMessage);
        }

        /// <summary>
        /// Renames this instance.
        /// </summary>
        /// <param name="newName">The new name.</param>
        /// <returns><c>true</c> if renamed, otherwise <c>false</c></returns>
        public bool Rename(string newName)
        {
            Logger.Debug("Renaming drive '" + ProjectDrive.DisplayNameWithAddress + "' to '" + newName + "'.");

            bool renamed;

            if (DriveConnection.HasActiveComms)
            {
                // While we are renaming, we are not connected
                DriveNameSegment.IsRenaming = true;

                // When the value is changed in the online drive, we don't generate any notification, which would result in
                // the offline drive name being out of sync. So we do that it ourselves.
                ProjectDrive.DisplayName = newName;

                if (ProjectDrive.IsOnline)
                {
                    // An online project drive has a separate offline copy, so it is renamed too to
                    // stop it showing as a mismatch.
                    OfflineDrive.DisplayName = newName;
                }

                // The project names are changed before the connected rename is attempted, and they
                // stay changed even if it returns false.
                renamed = DriveConnection.Rename(newName);

                // We want to update the displayed name in the drive overview, because it probably won't get updated by any 
                // event source.
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.SystemIdle,
                    new Action(
                        delegate
                        {
                            DriveNameSegment.IsRenaming = false;
                            DriveNameSegment.Refresh();
                            MismatchSegment.Refresh();

                            Logger.Debug("Renamed connected drive to '" + newName + "'.");
                        }));
            }
            else
            {
                // When the value is changed in the online drive, we don't generate any notification, which would result in
                // the offline drive name being out of sync. So we do that it ourselves.
                ProjectDrive.DisplayName = newName;
                renamed = true;

                Logger.Debug("Renamed offline drive to '" + newName + "'.");
            }

            return renamed;
        }

        #endregion
    }
}
