/*
 * Ties together drives that share one comms address so that at most one of them is selected at a
 * time. Selecting one deselects the others in the group without raising their events, and the
 * unselected members are flagged as skipped duplicates. The group subscribes to each drive's
 * SelectedChanged on construction, and Dispose removes those subscriptions.
 */
using FenveZa.Common.Utils.General;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.Services.TransferManager.UI.Advanced
{
    internal class DuplicateCommsGroup : IDisposable
    {
        /// <summary>
        /// The NLog logger
        /// </summary>
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly string _commsAddressDescription;
        private readonly IEnumerable<DriveTransferItem> _driveTransferItems;

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateCommsGroup"/> class.
        /// </summary>
        /// <param name="commsAddressDescription">The displayable description for the shared comms address.</param>
        /// <param name="driveTransferItems">An array of <see cref="DriveTransferItem"/> with the shared comms address.</param>
        public DuplicateCommsGroup(string commsAddressDescription, DriveTransferItem[] driveTransferItems)
        {
            // The description must not be null and the array must hold at least one drive.
            Requires.NotNull(commsAddressDescription, nameof(commsAddressDescription));
            Requires.NotNullOrEmpty(driveTransferItems, nameof(driveTransferItems));
            Logger.Debug("Creating duplicate comms group {0} containing {1} drives", commsAddressDescription, driveTransferItems.Length);

            this._commsAddressDescription = commsAddressDescription;
            this._driveTransferItems = driveTransferItems;

            foreach (DriveTransferItem driveTransferItem in _driveTransferItems)
            {
                // Every member is marked as sharing its address and is watched for selection
                // changes from here on.
                driveTransferItem.HasDuplicateCommsAddress = true;
                driveTransferItem.SelectedChanged += OnDriveTransferItem_SelectedChanged;
            }
        }

        public string CommsAddressDescription
        {
            get
            {
                return _commsAddressDescription;
            }
        }

        public bool HasSelectedDrive()
        {
            // True when any member is selected.
            return _driveTransferItems.Any(d => d.Selected);
        }

        public void Dispose()
        {
            Logger.Debug("Disposing of comms group {0}", CommsAddressDescription);

            foreach (DriveTransferItem driveTransferItem in _driveTransferItems)
            {
                driveTransferItem.SelectedChanged -= OnDriveTransferItem_SelectedChanged;
            }
        }

        /// <summary>
        /// Example: members A, B and C with only B selected leave A and C flagged as skipped and B
        /// unflagged; with none selected all three are unflagged.
        /// </summary>
        internal void UpdateSkippedStatus()
        {
            bool containsASelectedDrive = this.HasSelectedDrive();

            foreach (DriveTransferItem driveTransferItem in _driveTransferItems)
            {
                driveTransferItem.IsOtherDuplicateCommsSelected = containsASelectedDrive && !driveTransferItem.Selected;
            }
        }

        /// <summary>
        /// Runs on both selection and deselection; on deselection nothing is unselected, but the
        /// skipped flags are recomputed so a group with no selection loses them.
        /// </summary>
        private void OnDriveTransferItem_SelectedChanged(object sender, EventArgs e)
        {
            DriveTransferItem dti = sender as DriveTransferItem;

            if (dti == null)
            {
                return;
            }

            if (dti.Selected)
            {
                // Find any other items in this group that are selected
                foreach (var selectedItem in _driveTransferItems.Where(d => d.Selected && !d.Equals(dti)).ToArray())
                {
                    Logger.Debug("Deselecting '{0}' due to duplicate comms", selectedItem);
                    selectedItem.UpdateSelected(false, raiseEvents: false);
                }
            }

            // Make sure the skipped duplicates are still marked
            UpdateSkippedStatus();
        }
    }
}
