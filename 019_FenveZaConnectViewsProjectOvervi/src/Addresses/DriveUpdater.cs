using NLog;
using FenveZa.Common.Utils.MVVM.ViewModels;
using FenveZa.Connection;
using FenveZa.Connect.Views.ProjectOverview.Drives;
using FenveZa.Devices;


namespace FenveZa.Connect.Views.ProjectOverview.Addresses
{
    /// <summary>
    /// Rewrites one offline drive's connection address from a chosen prefix.
    /// </summary>
    public class DriveUpdater : ViewModelBase
    {
        internal DriveUpdater(DriveOverview driveOverview)
        {
            Drive = driveOverview.OfflineDrive;
            // The address is captured once here and never refreshed. Repeated Update calls
            // therefore all convert from this original address, not from the last one written.
            this.CurrentAddress = Drive.ConnectionSettings.Address;
        }

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Get the drive that this updater is monitoring.
        /// </summary>
        public IDrive Drive { get; }

        /// <summary>
        /// Get the address of the drive associated with this connection model.
        /// </summary>
        public CommsAddress CurrentAddress { get; }

        /// <summary>
        /// Get whether the connection model's address has an IP address.
        /// </summary>
        public bool IsEthernet => this.CurrentAddress.IsIPAddress;

        /// <summary>
        /// Update the address of the drive being configured.
        /// </summary>
        /// <param name="addressPrefix">Address to set.</param>
        internal void Update(AddressPrefix addressPrefix)
        {
            // Create a version of the address with the prefix
            CommsAddress newAddress = addressPrefix.ConvertAddress(this.CurrentAddress);
            // This is logged before the assignment, so the log entry exists even if setting the
            // address throws.
            Logger.Debug($"Update address: old={this.CurrentAddress.DisplayStringNoSlot}, new={newAddress.DisplayStringNoSlot}");
            // Update the drive's settings to contain the new address
            this.Drive.ConnectionSettings.Address = newAddress;
        }
    }
}
