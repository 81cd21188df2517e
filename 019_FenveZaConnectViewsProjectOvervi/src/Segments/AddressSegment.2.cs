/*
 * Shows a drive's comms address, taken from the offline project, as a caption without the slot
 * part. When more than one drive in the project uses the address, the tooltip warns about it. Both
 * a new offline value and a change in DriveCount call Refresh, so the caption and tooltip stay in
 * step with either input.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Segments
{
    using NLog;
    using ProjectOverview.Popups;
    using ProjectOverview.Strings;
    using ProjectOverview.ToolTips;
    using FenveZa.Common.Utils;
    using FenveZa.Connection;
    using FenveZa.Services.Devices;
    using Extensions;
    using Segments.Base;

    public class AddressSegment : OverviewSegment, IOfflineSegment<CommsAddress>
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// This is the number of drives that share this address; it is set from outside.
        /// </summary>
        private int _driveCount;

        internal AddressSegment()
        {}

        #region Properties

        public CommsAddress OfflineValue { get; private set; }

        internal int DriveCount
        {
            get
            {
                return _driveCount;
            }

            set
            {
                // Refresh runs only when the count actually changes.
                if (_driveCount != value)
                {
                    Logger.Trace("Changing drive count from {0} to {1} for {2}.", _driveCount, value, Caption);

                    _driveCount = value;

                    Refresh();
                }
            }
        }

        #endregion Properties

        #region Methods

        protected override string Title => SR.DriveProperty_CommsAddress;

        protected override void RefreshCaption()
        {
            // When no offline value has been read yet, the caption is null.
            Caption = OfflineValue?.DisplayStringNoSlot;
        }

        protected override string CreateToolTipMessage()
        {
            string toolTip;

            // Example: with a count of 3, the tooltip names the caption and the number 3; with a
            // count of 0 or 1, it is null and no warning is shown.
            if (DriveCount > 1)
            {
                toolTip = StringExtensions.FormatSafely(SR.CommsAddress_DuplicateAddress_ToolTip,
                    "comms address tooltip in CommsAddressSegment",
                    "The comms address {0} is used by {1} drives in this project.",
                    Caption,
                    DriveCount);
            }
            else
            {
                toolTip = null;
            }

            return toolTip;
        }

        public void UpdateOfflineValue(IDrive offlineDrive)
        {
            // offlineDrive must not be null, because its settings are read directly.
            OfflineValue = offlineDrive.ConnectionSettings.Address;

            Refresh();
        }

        #endregion Methods
    }
}
