/*
 * Resets the drive through the connected device with a pause of 1000. Save-and-reset sets the
 * "SaveParameters" entry in menu 4 to 1 and pauses. It then resets, pauses again and takes the
 * device offline.
 */
namespace RENLEZA.Aoi.Functions.DriveResetService.S100
{
    using FenveZa.Connect.Extensions;
    using Services.SleepService;

    public sealed class DriveResetServiceFunctions : IDriveResetServiceFunctions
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
            _connectDevice.Menu(4).Parameter("SaveParameters").SetValue(1);
            // The pause separates the save write from the Reset that follows.
            _sleepService.Sleep(1000);
            _connectDevice.Reset();
            _sleepService.Sleep(1000);
            _connectDevice.GoOffline(OfflineAction.MarkAsUnavailableIfVersionChanged);
        }
    }
}
