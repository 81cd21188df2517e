/*
 * Tracks one drive slot in the project overview and works out whether it shows as Missing, Empty
 * or Device, using both the offline project data and the live connection. The constructor creates
 * five segments, all bound to this overview, and stores them in OverviewSegments so that each
 * change of slot number is passed to every segment. Subclasses choose which slot to show through
 * GetVisibleSlot and GetVisibleSlotConnection. Refresh handles the offline side,
 * UpdateConnectedSlotNumber handles the connected side, and the category is recomputed after
 * either one, after a change in comms state, and after the classifier's connected value changes.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Drives
{
    using System;
    using System.Linq;
    using NLog;
    using ProjectOverview.Connections;
    using ProjectOverview.Enums;
    using ProjectOverview.Popups;
    using ProjectOverview.Segments;
    using Segments.Base;
    using FenveZa.Common.Utils.MVVM.ViewModels;
    using FenveZa.Devices;
    using FenveZa.Services.Devices;
    using FenveZa.Slots;

    public abstract class SlotOverview : ViewModelBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private SlotSegmentCategory _slotSegmentCategory;
        private int? _offlineSlotNumber;
        private int? _connectedSlotNumber;

        /// <summary>
        /// Set only in UpdateOfflineSlotNumber, and read only when comms are inactive.
        /// </summary>
        private bool _hasOfflineDevice;
        /// <summary>
        /// This is nullable, so the first assignment counts as a change even when it is false and
        /// the category gets computed; the getter reads null as false.
        /// </summary>
        private bool? _hasActiveComms;

        /// <summary>
        /// Initialises a new instance of the <see cref="SlotOverview" /> class.
        /// </summary>
        /// <param name="slotTitle"></param>
        protected SlotOverview(string slotTitle)
        {
            SlotTitle = slotTitle;

            // Each segment is given this overview as its owner.
            ClassifierSegment = new SlotClassifierSegment(this);
            FirmwareSegment = new SlotFirmwareSegment(this);
            StatusSegment = new OptionStatusSegment(this);
            ProgramSegment = new OptionProgramSegment(this);
            FirmwareSummarySegment = new OptionFirmwareSummarySegment(this);

            // The segments are visited in this order when slot numbers are passed on and when
            // offline values are updated.
            OverviewSegments = new ISlotSegment[]
                {
                    ClassifierSegment,
                    FirmwareSegment,
                    StatusSegment,
                    ProgramSegment,
                    FirmwareSummarySegment
                };

            // A new connected classifier value can move the category between Empty and Device, so
            // the category is recomputed; Dispose removes this handler.
            ClassifierSegment.ConnectedValueChanged += OnClassifierSegment_ConnectedValueChanged;
        }

        public override void Dispose()
        {
            base.Dispose();

            if (ClassifierSegment != null)
            {
                // Removing the handler added in the constructor stops the segment's event from
                // keeping a reference to this overview.
                ClassifierSegment.ConnectedValueChanged -= OnClassifierSegment_ConnectedValueChanged;
            }
        }

        /// <summary>
        /// Gets or sets the offline slot number.
        /// </summary>
        /// <value>The offline slot number.</value>
        internal int? OfflineSlotNumber
        {
            get
            {
                return _offlineSlotNumber;
            }

            private set
            {
                // Null to null, or a repeat of the same number, is not a change, so the segments
                // are not updated again.
                if (_offlineSlotNumber != value)
                {
                    Logger.Trace("Changing offline slot number from {0} to {1}.", _offlineSlotNumber, value);

                    _offlineSlotNumber = value;

                    foreach (var segment in OverviewSegments)
                    {
                        segment.OfflineSlotNumber = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the connected slot number.
        /// </summary>
        /// <value>The connected slot number.</value>
        internal int? ConnectedSlotNumber
        {
            get
            {
                return _connectedSlotNumber;
            }

            private set
            {
                // This follows the same rule as the offline number: the value is passed to every
                // segment only when it actually changes.
                if (_connectedSlotNumber != value)
                {
                    Logger.Trace("Changing connected slot number from {0} to {1}.", _connectedSlotNumber, value);

                    _connectedSlotNumber = value;

                    foreach (var segment in OverviewSegments)
                    {
                        segment.ConnectedSlotNumber = value;
                    }
                }
            }
        }

        public SlotClassifierSegment ClassifierSegment { get; }

        public SlotFirmwareSegment FirmwareSegment { get; }

        public OptionFirmwareSummarySegment FirmwareSummarySegment { get; }

        public OptionStatusSegment StatusSegment { get; }

        public OptionProgramSegment ProgramSegment { get; }

        public SlotSegmentCategory SlotSegmentCategory
        {
            get
            {
                return _slotSegmentCategory;
            }

            private set
            {
                // Views are notified only when the category really changes.
                if (_slotSegmentCategory != value)
                {
                    Logger.Trace("Changing slot segment category from {0} to {1} for {2}", _slotSegmentCategory, value, SlotTitle);

                    _slotSegmentCategory = value;

                    RaisePropertyChanged("SlotSegmentCategory");
                }
            }
        }

        /// <summary>
        /// Gets the name of the status column size group used by columns from this slot, if any.
        /// </summary>
        public string StatusColumnSizeGroup { get; protected set; }

        internal ISlotSegment[] OverviewSegments { get; }

        internal string SlotTitle { get; }

        internal bool HasActiveComms
        {
            get
            {
                return _hasActiveComms == true;
            }

            set
            {
                // Setting the same value again does nothing; any real change, including the first
                // one from null, recomputes the category.
                if (_hasActiveComms != value)
                {
                    _hasActiveComms = value;

                    UpdateSlotSegmentCategory();
                }
            }
        }

        /// <summary>
        /// Whether a slot should be visible in Project mode or not.
        /// </summary>
        /// <param name="slot">The slot in question.</param>
        /// <returns>Whether the slot should be visible.</returns>
        protected bool IsSlotVisible(ISlot slot)
        {
            if (slot == null)
            {
                // There is no device here.
                return false;
            }

            switch (slot.SlotType)
            {
                // An Option slot that lists no required devices is hidden.
                case SlotType.Option:
                    // Option slots are only visible if they have a device in them.
                    return slot.Required.Any();
                case SlotType.Onboard:
                case SlotType.User:
                    return true;

                // Module slots and any unknown slot type are never visible.
                case SlotType.Module:
                default:
                    // This shouldn't happen, we never show these slots.
                    return false;
            }
        }

        /// <summary>
        /// Updates the offline slot number.
        /// </summary>
        /// <param name="driveOverview">The drive overview.</param>
        internal void UpdateOfflineSlotNumber(DriveOverview driveOverview)
        {
            // This is null when the drive has no such slot or the slot is not visible. In that
            // case the slot number becomes null, the device flag becomes false, and the offline
            // category is Missing.
            var offlineSlot = GetVisibleSlot(driveOverview.OfflineDrive);
            OfflineSlotNumber = offlineSlot?.Number;

            _hasOfflineDevice = offlineSlot?.Device != null;

            UpdateSlotSegmentCategory();
        }

        internal void UpdateOfflineValues(DriveOverview driveOverview)
        {
            // Only segments that take offline values are updated; the rest are skipped.
            var offlineSegments = OverviewSegments.OfType<IOfflineSegment>();
            foreach (var offlineSegment in offlineSegments)
            {
                offlineSegment.UpdateOfflineValue(driveOverview.OfflineDrive);
            }
        }

        internal void UpdateConnectedSlotNumber(DriveOverview driveOverview)
        {
            // A hidden or absent connection gives a null connected number, so while comms are
            // active the category becomes Missing.
            var slotConnection = GetVisibleSlotConnection(driveOverview.DriveConnection);

            ConnectedSlotNumber = slotConnection?.SlotNumber;

            UpdateSlotSegmentCategory();
        }

        internal void Refresh(DriveOverview driveOverview)
        {
            // The log shows the slot number from before this refresh, because the update happens
            // afterwards.
            Logger.Debug("Refreshing slot overview {0}", _offlineSlotNumber);

            // The slot number is updated first, so the segments have their new slot number before
            // their offline values are refreshed.
            UpdateOfflineSlotNumber(driveOverview);
            UpdateOfflineValues(driveOverview);
        }

        private void OnClassifierSegment_ConnectedValueChanged(object sender, EventArgs e)
        {
            UpdateSlotSegmentCategory();
        }

        /// <summary>
        /// Example: with comms active, a connected slot of 2 and no connected classifier, the
        /// category is Empty. With comms inactive, an offline slot of 1 and an offline device, it
        /// is Device. With comms inactive and no offline slot, it is Missing.
        /// </summary>
        private void UpdateSlotSegmentCategory()
        {
            if (HasActiveComms)
            {
                if (!ConnectedSlotNumber.HasValue)
                {
                    SlotSegmentCategory = SlotSegmentCategory.Missing;
                }
                else
                {
                    SlotSegmentCategory = ClassifierSegment.ConnectedValue != null
                                              ? SlotSegmentCategory.Device
                                              : SlotSegmentCategory.Empty;
                }
            }
            else
            {
                if (OfflineSlotNumber.HasValue)
                {
                    SlotSegmentCategory = _hasOfflineDevice ? SlotSegmentCategory.Device : SlotSegmentCategory.Empty;
                }
                else
                {
                    SlotSegmentCategory = SlotSegmentCategory.Missing;
                }
            }
        }

        /// <summary>
        /// Implementations return null when the drive's slot should not be shown.
        /// </summary>
        internal abstract ISlot GetVisibleSlot(IDrive drive);

        /// <summary>
        /// Implementations return null when the connection's slot should not be shown.
        /// </summary>
        internal abstract SlotConnection GetVisibleSlotConnection(DriveConnection driveConnection);
    }
}
