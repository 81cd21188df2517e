/*
 * Shows a warning badge when the drive's comms address is used by more than one drive in the
 * project and comms are active. The caption and image are fixed in the constructor; only
 * visibility and the tooltip change. A change in DriveCount and a new offline address both call
 * Refresh.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Segments
{
    using System;
    using ProjectOverview.Popups;
    using ProjectOverview.Strings;
    using ProjectOverview.ToolTips;
    using FenveZa.Common.Utils;
    using FenveZa.Connection;
    using FenveZa.Services.Devices;
    using Extensions;
    using Segments.Base;

    public class DuplicateAddressSegment : OverviewSegment, IOfflineSegment<CommsAddress>
    {
        private int _driveCount;

        internal DuplicateAddressSegment()
        {
            Caption = SR.CommsAddress_DuplicateAddress;
            // The badge stays hidden until a refresh finds a duplicate.
            IsVisible = false;
            ImageUri = PackUriHelper.CreateAssemblyRelativeUri("/Images/DuplicateAddress.png");
        }

        #region Properties

        public CommsAddress OfflineValue { get; private set; }

        public Uri ImageUri { get; }

        internal int DriveCount
        {
            get
            {
                return _driveCount;
            }

            set
            {
                if (_driveCount != value)
                {
                    _driveCount = value;

                    Refresh();
                }
            }
        }

        #endregion Properties

        #region Methods

        protected override string Title => SR.CommsAddress_DuplicateAddress;

        /// <summary>
        /// The caption is fixed, so there is nothing to rebuild.
        /// </summary>
        protected override void RefreshCaption()
        {}

        protected override void RefreshSundries()
        {
            // Example: a count of 2 with comms inactive keeps the badge hidden, and a count of 1
            // hides it whatever the comms state.
            IsVisible = DriveCount > 1 && HasActiveComms;
        }

        protected override string CreateToolTipMessage()
        {
            string toolTip;

            // The tooltip depends only on the count, not on comms, and it reads the address
            // null-safely in case no offline value is set yet.
            if (DriveCount > 1)
            {
                toolTip = StringExtensions.FormatSafely(SR.CommsAddress_DuplicateAddress_ToolTip,
                                        "comms address tooltip in CommsAddressSegment",
                                        "The comms address {0} is used by {1} drives in this project.",
                                        OfflineValue?.DisplayStringNoSlot,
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
            // offlineDrive must not be null.
            OfflineValue = offlineDrive.ConnectionSettings.Address;

            Refresh();
        }

        #endregion Methods
    }
}
