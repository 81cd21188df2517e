/*
 * Wraps each reset in the device's go-online-and-execute call and holds DriveResetInProgress true
 * for exactly the duration of the reset work, so bound views can react. A plain reset goes offline
 * afterwards, the remain-online variant skips that, and the save variant calls the save-and-reset
 * function instead. The flag is cleared in a finally block, so a throwing reset never leaves it
 * set.
 */
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.Functions.DriveResetService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.GuidedSetup.Shared.Services.DriveResetService
{
    /// <summary>
    /// Runs the setup's drive reset functions with the device online, and reports while a reset
    /// is in progress.
    /// </summary>
    public sealed class DriveResetService : BindableBase, IDriveResetService
    {
        private readonly IConnectDevice _connectDevice;
        private readonly IDriveResetServiceFunctions _driveResetServiceFunctions;
        private bool _driveResetInProgress;

        public DriveResetService(IConnectDevice connectDevice, IDriveResetServiceFunctions driveResetServiceFunctions)
        {
            _connectDevice = connectDevice;
            _driveResetServiceFunctions = driveResetServiceFunctions;
        }

        public void ResetDrive()
        {
            ResetDriveImpl(true);
        }

        public void ResetDriveRemainOnline()
        {
            ResetDriveImpl(false);
        }

        public void SaveAndResetDriveAndOptionModules()
        {
            // Uses the save-and-reset function and, unlike ResetDrive, never goes offline
            // afterwards.
            _connectDevice.GoOnlineAndExecute(() =>
            {
                try
                {
                    DriveResetInProgress = true;
                    _driveResetServiceFunctions.SaveAndResetDrive();
                }
                finally
                {
                    DriveResetInProgress = false;
                }
            });
        }

        public bool DriveResetInProgress
        {
            get => _driveResetInProgress;
            // Private setter, so only the reset methods change the flag; SetProperty raises the
            // notification for bindings.
            private set => SetProperty(ref _driveResetInProgress, value);
        }

        private void ResetDriveImpl(bool goOffline)
        {
            _connectDevice.GoOnlineAndExecute(() =>
            {
                try
                {
                    DriveResetInProgress = true;
                    _driveResetServiceFunctions.ResetDrive();
                    // Going offline happens only after a successful reset.
                    if (goOffline)
                    {
                        // Goes offline while the flag is still true, because the finally block
                        // runs after this call.
                        _connectDevice.GoOffline(OfflineAction.MarkAsUnavailableIfVersionChanged);
                    }
                }
                finally
                {
                    DriveResetInProgress = false;
                }
            });
        }
    }
}
