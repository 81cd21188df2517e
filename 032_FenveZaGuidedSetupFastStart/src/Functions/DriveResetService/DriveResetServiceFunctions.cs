/*
 * Runs reset sequences against the connected drive and pauses through the sleep service, passing
 * 1000, after each device step.
 */
namespace FenveZa.GuidedSetup.FastStart.Functions.DriveResetService
{
    using Connect.Extensions;
    using Shared.Functions.DriveResetService;
    using Shared.Services.SleepService;

    public sealed class DriveResetServiceFunctions : IDriveResetServiceFunctions
    {
        private readonly IConnectDevice _connectDevice;
        private readonly ISleepService _sleepService;

        public DriveResetServiceFunctions(
            IConnectDevice connectDevice,
            ISleepService sleepService)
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
            // The save request writes 1 to "SaveParameters" in menu 0x04 before the reset. The
            // drive is then reset and taken offline with its file cleared.
            _connectDevice.Menu(0x04).Parameter("SaveParameters").SetValue(1);
            _sleepService.Sleep(1000);
            _connectDevice.Reset();
            _sleepService.Sleep(1000);
            _connectDevice.GoOffline(OfflineAction.ClearFile);
        }
    }
}
