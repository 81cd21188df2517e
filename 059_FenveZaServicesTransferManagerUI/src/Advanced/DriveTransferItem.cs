using FenveZa.Connection;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Services.TransferManager.UI.Strings;
using FenveZa.Transfers;
using NLog;

namespace FenveZa.Services.TransferManager.UI.Advanced
{
    /// <summary>
    /// Represents a drive item in the TransferManager dialog.
    /// </summary>
    public class DriveTransferItem : TransferItem
    {
        /// <summary>
        /// The NLog logger
        /// </summary>
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        private bool _isOtherDuplicateCommsSelected;

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveTransferItem"/> class.
        /// </summary>
        /// <param name="baseobject">The <see cref="CTItem"/> that this object represents.</param>
        /// <param name="direction">Whether this is an upload or download operation.</param>
        internal DriveTransferItem(CTItem baseobject, TransferDirection direction) : base(baseobject, direction)
        {
            IDrive drive = baseobject as IDrive;

            if (drive != null)
            {
                // Drives without a display name get a placeholder so the list never shows a blank
                // name.
                this.DriveName = string.IsNullOrEmpty(drive.DisplayName) ? SR.UnnamedDrive : drive.DisplayName;
                this.CommsAddressDescription = GetCommsAddressDescription(drive);
                this.ClassifierName = drive.Classifier.DeviceName;
            }
        }

        public string DriveName { get; private set; }

        public string CommsAddressDescription { get; private set; }

        public string ClassifierName { get; private set; }

        internal bool HasDuplicateCommsAddress { get; set; }

        /// <summary>
        /// Gets or sets whether or not another item that contains the same comms address has been selected for transfer.
        /// </summary>
        internal bool IsOtherDuplicateCommsSelected
        {
            get
            {
                return _isOtherDuplicateCommsSelected;
            }

            set
            {
                // The status is rebuilt only on a real change, which also keeps redundant updates
                // away from the display.
                if (_isOtherDuplicateCommsSelected != value)
                {
                    _isOtherDuplicateCommsSelected = value;
                    UpdateTransferItemStatus();
                }
            }
        }

        protected override TransferItemStatus CreateTransferItemStatus()
        {
            // A skipped marker takes precedence over the base class status.
            if (this.IsOtherDuplicateCommsSelected)
            {
                return new TransferItemStatus(SR.TransferState_SkippedDuplicateComms, "SkippedDuplicateComms.png");
            }

            return base.CreateTransferItemStatus();
        }

        private static string GetCommsAddressDescription(IDrive drive)
        {
            IConnectionSettingsProvider provider = drive as IConnectionSettingsProvider;

            if (provider != null)
            {
                // Uses the address without the slot, so drives that differ only by slot fall into
                // the same group.
                return provider.Settings.Address.DisplayStringNoSlot;
            }

            Logger.Warn("Failed to generate comms address description for {0}", drive.Classifier);
            // Every drive without connection settings shares this empty description and so falls
            // into one duplicate group.
            return string.Empty;
        }
    }
}
