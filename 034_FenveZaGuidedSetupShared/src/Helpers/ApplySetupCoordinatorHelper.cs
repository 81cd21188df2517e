/*
 * Pushes the guided-setup values to the drive and opens the autotune view. DownloadToDrive commits
 * the cached parameters, runs the named download command on the underlying device, then resets the
 * drive while keeping it online; OpenAutotune opens its view only through the device's go-online
 * call.
 */
using FenveZa.Connect.Extensions;
using FenveZa.GuidedSetup.Shared.ExtensionMethods;
using FenveZa.GuidedSetup.Shared.GuidedSetup;
using FenveZa.GuidedSetup.Shared.Services.DriveResetService;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;

namespace FenveZa.GuidedSetup.Shared.Helpers
{
    public sealed class ApplySetupCoordinatorHelper : IApplySetupCoordinatorHelper
    {
        private readonly IConnectViewService _connectViewService;

        private readonly IConnectDevice _connectDevice;

        private readonly IConnectCommandManager _connectCommandManager;

        private readonly ICachedParameterRepository _cachedParameterRepository;

        private readonly IDriveResetService _driveResetService;

        public ApplySetupCoordinatorHelper(
            IConnectViewService connectViewService,
            IConnectDevice connectDevice,
            IConnectCommandManager connectCommandManager,
            ICachedParameterRepository cachedParameterRepository,
            IDriveResetService driveResetService)
        {
            _connectViewService = connectViewService;
            _connectDevice = connectDevice;
            _connectCommandManager = connectCommandManager;
            _cachedParameterRepository = cachedParameterRepository;
            _driveResetService = driveResetService;
        }

        public void DownloadToDrive()
        {
            // Committing comes first so that the download command works from the committed cache
            // rather than from pending edits.
            _cachedParameterRepository.CommitAllParameters();

            // The command is looked up by its name string each time.
            var downloadProjectValuesToDriveCommand =
                _connectCommandManager.GetCommandByName("DownloadProjectValuesToDriveCommand");

            // If no command has that name, nothing is downloaded, yet the reset below still runs.
            if (downloadProjectValuesToDriveCommand is not null)
            {
                downloadProjectValuesToDriveCommand.Execute(_connectDevice.UnderlyingDevice);
            }

            _driveResetService.ResetDriveRemainOnline();
        }

        public void OpenAutotune()
        {
            // The view is opened inside the callback, so the autotune view is opened only through
            // the device's go-online path and not directly.
            _connectDevice.GoOnlineAndExecute(() =>
            {
                _connectViewService.OpenView(CommonViews.Autotune);
            });
        }
    }
}
