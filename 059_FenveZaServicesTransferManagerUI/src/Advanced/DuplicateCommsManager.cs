using FenveZa.Common.Utils.General;
using FenveZa.Services.TransferManager.UI.Strings;
using NLog;
using System;
using System.Linq;
using System.Windows.Input;

namespace FenveZa.Services.TransferManager.UI.Advanced
{
    /// <summary>
    /// Builds the duplicate address groups for the drives shown and disposes them together.
    /// </summary>
    internal class DuplicateCommsManager : IDisposable
    {
        /// <summary>
        /// The NLog logger
        /// </summary>
        private static readonly NLog.Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly DuplicateCommsGroupCollection _duplicateCommsGroups;

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateCommsManager"/> class.
        /// </summary>
        /// <param name="driveTransferItems">The collection of drive items currently being seen in the advanced transfer dialog.</param>
        public DuplicateCommsManager(DriveTransferItem[] driveTransferItems)
        {
            Requires.NotNullOrEmpty(driveTransferItems, "driveTransferItems");
            this._duplicateCommsGroups = new DuplicateCommsGroupCollection();

            // Holding left Shift when this is created turns off duplicate grouping, so drives
            // sharing an address can all be selected.
            if (!Keyboard.IsKeyDown(Key.LeftShift))
            {
                // Go through all of the Drives in the drive list
                // and check for any duplicated comms addresses
                foreach (var group in driveTransferItems.GroupBy(i => i.CommsAddressDescription).Where(g => g.Count() > 1).ToArray())
                {
                    DuplicateCommsGroup dup = new DuplicateCommsGroup(group.Key, group.ToArray());
                    _duplicateCommsGroups.Add(dup);
                }
            }

            if (_duplicateCommsGroups.Any())
            {
                Logger.Debug("There are {0} duplicate comms addresses", _duplicateCommsGroups.Count());
            }
            else
            {
                Logger.Debug("There are no duplicate comms addresses");
            }
        }

        public void Dispose()
        {
            Logger.Debug("Disposing of duplicate comms manager");

            foreach (DuplicateCommsGroup dup in _duplicateCommsGroups)
            {
                dup.Dispose();
            }
        }

        internal bool AreAllDuplicateCommsSelected()
        {
            // True when there are no groups at all.
            return _duplicateCommsGroups.All(g => g.HasSelectedDrive());
        }

        /// <summary>
        /// Selects the drive only if no other drive on its address is selected yet; drives with a
        /// unique address are left untouched.
        /// </summary>
        internal void SelectDriveUnlessCommsAlreadySelected(DriveTransferItem driveTransferItem)
        {
            if (_duplicateCommsGroups.Contains(driveTransferItem.CommsAddressDescription) &&
                !_duplicateCommsGroups[driveTransferItem.CommsAddressDescription].HasSelectedDrive())
            {
                // This is a duplicate address with no drive selected yet
                // So make sure it is selected to show the user that it will be transferred
                driveTransferItem.UpdateSelected(value: true, raiseEvents: false);
            }
        }

        internal void UpdateSkippedStatus()
        {
            foreach (DuplicateCommsGroup dup in _duplicateCommsGroups)
            {
                dup.UpdateSkippedStatus();
            }
        }
    }
}
