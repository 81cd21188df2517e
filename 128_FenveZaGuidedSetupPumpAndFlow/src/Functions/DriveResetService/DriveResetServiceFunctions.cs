/*
 * Resets the connected drive, either plainly or after a sequence of parameter writes, and uses the
 * sleep service to pause between steps.
 */
using FenveZa.GuidedSetup.Shared.Functions.DriveResetService;
using FenveZa.GuidedSetup.Shared.Services.DriveResetService;
using FenveZa.GuidedSetup.Shared.Services.SleepService;
namespace FenveZa.GuidedSetup.PumpAndFlow.Functions.DriveResetService
{
    using FenveZa.Connect.Extensions;
    using Properties;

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

        /// <summary>
        /// A plain reset followed by one pause, so the caller continues only after the wait.
        /// </summary>
        public void ResetDrive()
        {
            _connectDevice.Reset();
            _sleepService.Sleep(1000);
        }

        /// <summary>
        /// Order matters here: the write to (0, 0) comes before the reset, the write to (11, 20)
        /// comes only after the longer pause, and the connection is taken offline last, once both
        /// writes have been issued.
        /// </summary>
        public void SaveAndResetDrive()
        {
            _connectDevice.UnderlyingDevice.Parameter(0, 0).SetValue(1001);
            _connectDevice.Reset();
            _sleepService.Sleep(5000);
            _connectDevice.UnderlyingDevice.Parameter(11, 20).SetValue(1);
            _sleepService.Sleep(1000);
            _connectDevice.GoOffline(OfflineAction.MarkAsUnavailableIfVersionChanged);
        }
    }
}
