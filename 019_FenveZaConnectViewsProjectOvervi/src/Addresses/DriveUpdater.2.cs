/*
 * Wraps one drive's offline device so that an AddressPrefix can rewrite its comms address. The
 * constructor captures the address once. Update converts that captured address through the prefix,
 * logs the old and new values, and stores the result back on the drive's connection settings.
 */
namespace FenveZa.Connect.Views.ProjectOverview.Addresses
{
    using FenveZa.Common.Utils.MVVM.ViewModels;
    using FenveZa.Connect.Views.ProjectOverview.Drives;
    using FenveZa.Connection;
    using FenveZa.Devices;
    using FenveZa.Services.Devices;
    using NLog;

    public class DriveUpdater : ViewModelBase
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        internal DriveUpdater(DriveOverview driveOverview)
        {
            this.Drive = driveOverview.OfflineDrive;
            this.CurrentAddress = this.Drive.ConnectionSettings.Address;
        }

        public IDrive Drive { get; }

        /// <summary>
        /// Set only in the constructor, so every Update call converts from the original address and
        /// repeated calls do not compound.
        /// </summary>
        public CommsAddress CurrentAddress { get; }

        public bool IsEthernet
        {
            get
            {
                return this.CurrentAddress.IsIPAddress;
            }
        }

        internal void Update(AddressPrefix addressPrefix)
        {
            var newAddress = addressPrefix.ConvertAddress(this.CurrentAddress);
            Logger.Debug("Update address: old=" + this.CurrentAddress.DisplayStringNoSlot + ", new=" + newAddress.DisplayStringNoSlot);
            this.Drive.ConnectionSettings.Address = newAddress;
        }
    }
}
