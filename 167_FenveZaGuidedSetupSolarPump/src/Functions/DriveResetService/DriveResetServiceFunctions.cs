using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.Functions.DriveResetService;
using FenveZa.GuidedSetup.Shared.Services.SleepService;

namespace FenveZa.GuidedSetup.SolarPump.Functions.DriveResetService
{
    /// <summary>
    /// Solar Pump implementation of the drive reset service.
    /// </summary>
    public class DriveResetServiceFunctions : IDriveResetServiceFunctions
    {
        private readonly IConnectDevice _connectDevice;
        private readonly ISleepService _sleepService;

        public DriveResetServiceFunctions(IConnectDevice connectDevice, ISleepService sleepService)
        {
            _connectDevice = connectDevice;
            _sleepService = sleepService;
        }

        /// <summary>
        /// Resets target drive
        /// </summary>
        public void ResetDrive()
        {
            _connectDevice.Reset();
            _sleepService.Sleep(1000); // taken from connect back image comms
        }

        /// <summary>
        /// Saves then resets the drive
        /// </summary>
        public void SaveAndResetDrive()
        {
            // Writing 1001 to 0.0 comes before the reset, so the reset follows the save request.
            _connectDevice.UnderlyingDevice.Parameter(0, 0).SetValue(1001);
            _connectDevice.Reset();
            // The 5 second wait gives the save time to finish, which SV drives require, before the
            // next write.
            _sleepService.Sleep(5000); // Increased to make sure the parameter save (required for SV drives) has time to complete
            // 11.20 is written only on drives that expose it.
            if (_connectDevice.UnderlyingDevice.Parameter(11, 20) != null)
            {
                _connectDevice.UnderlyingDevice.Parameter(11, 20).SetValue(1); // Force Parameter save
            }

            _sleepService.Sleep(1000);
            // Going offline comes last, after a further one second wait following the forced save.
            _connectDevice.GoOffline(OfflineAction.GoToLocalScreen);

        }
    }
}
