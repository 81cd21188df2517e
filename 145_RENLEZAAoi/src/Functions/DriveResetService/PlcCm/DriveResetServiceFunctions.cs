/*
 * Resets the drive through the connected device, with a pause of 1000. Save-and-reset uses two
 * reset cycles on parameter 0.0. It writes 1, resets and waits 5000, then writes 12, resets again
 * and waits 1000. It then takes the device offline.
 */
namespace RENLEZA.Aoi.Functions.DriveResetService.PlcCm
{
    using FenveZa.Connect.Extensions;
    using Properties;
    using Services.SleepService;

    /// <summary>
    /// Provides the reset drive functionality.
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

        public void ResetDrive()
        {        
            _connectDevice.Reset();
            _sleepService.Sleep(1000);
        }

        public void SaveAndResetDrive()
        {
            // Unlike the write of 12 below, this value goes to the same parameter before the first
            // reset, so the two writes must stay in this order.
            _connectDevice.UnderlyingDevice.Parameter(0, 0).SetValue(1);

            _connectDevice.Reset();

            _sleepService.Sleep(5000);

            // The second write needs its own Reset, which follows, to take effect before the
            // device goes offline.
            _connectDevice.UnderlyingDevice.Parameter(0, 0).SetValue(12);

            _connectDevice.Reset();
            _sleepService.Sleep(1000);
            _connectDevice.GoOffline(OfflineAction.MarkAsUnavailableIfVersionChanged);
        }
    }
}
