/*
 * Offers two drive reset sequences: a plain reset, or a save followed by a reset that reloads
 * defaults, after which the drive is taken offline. Every reset is followed by a wait on the sleep
 * service, so the next step does not start at once.
 */
namespace FenveZa.GuidedSetup.PlcControlledMotion.Functions.DriveResetService
{
    using FenveZa.Connect.Extensions;
    using FenveZa.GuidedSetup.Shared.Functions.DriveResetService;
    using FenveZa.GuidedSetup.Shared.Services.SleepService;

    /// <summary>
    /// Resets the drive, or saves its parameters (Pr 00.000 = 1) and resets with defaults
    /// reloaded (Pr 00.000 = 12) before the drive is taken offline to be read again.
    /// </summary>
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
            _connectDevice.UnderlyingDevice.Parameter(0, 0).SetValue(1);
            _connectDevice.Reset();
            // The longest wait falls between the two resets and comes before Pr 00.000 is written
            // a second time.
            _sleepService.Sleep(5000);
            _connectDevice.UnderlyingDevice.Parameter(0, 0).SetValue(12);
            _connectDevice.Reset();
            _sleepService.Sleep(1000);
            // Going offline is the last step, after both resets and their waits.
            _connectDevice.GoOffline(OfflineAction.MarkAsUnavailableIfVersionChanged);
        }
    }
}
