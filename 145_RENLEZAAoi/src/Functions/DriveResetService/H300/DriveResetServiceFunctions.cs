/*
 * Resets the drive through the connected device, with a pause of 1000 after a plain reset.
 * Save-and-reset writes 1001 to parameter 0.0, resets and waits 5000. It then writes 1 to
 * parameter 11.20, waits 1000 and takes the device offline.
 */
namespace RENLEZA.Aoi.Functions.DriveResetService.H300
{
    using FenveZa.Connect.Extensions;
    using Services.SleepService;

    public class DriveResetServiceFunctions : IDriveResetServiceFunctions
    {
        private readonly IConnectDevice _connectDevice;

        private readonly ISleepService _sleepService;

        public DriveResetServiceFunctions(IConnectDevice connectDevice, ISleepService sleepService)
        {
            _connectDevice = connectDevice;
            _sleepService = sleepService;
        }

        public void ResetDrive()
        {
            _connectDevice.Reset();
            _sleepService.Sleep(1000);
        }

        public void SaveAndResetDrive()
        {
            _connectDevice.UnderlyingDevice.Parameter(0, 0).SetValue(1001);
            _connectDevice.Reset();
            _sleepService.Sleep(5000);
            // This write happens only after the reset and the 5000 pause, so it reaches the drive
            // after it has restarted.
            _connectDevice.UnderlyingDevice.Parameter(11, 20).SetValue(1);
            _sleepService.Sleep(1000);
            _connectDevice.GoOffline(OfflineAction.MarkAsUnavailableIfVersionChanged);
        }
    }
}
