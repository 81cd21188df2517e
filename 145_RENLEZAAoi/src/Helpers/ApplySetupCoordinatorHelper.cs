/*
 * Applies a guided setup to the connected drive and opens the autotune view. DownloadToDrive
 * commits the cached parameter edits, runs a download command looked up by name against the
 * underlying device, and then resets the drive while it stays online. OpenAutotune hands the view
 * opening to the device's go-online helper as a callback. All collaborators come in through the
 * constructor and are held read-only, and the class keeps no other state.
 */
using RENLEZA.Aoi.ExtensionMethods;
using RENLEZA.Aoi.Services.DriveResetService;
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Repositories;
using RENLEZA.Aoi.GuidedSetup;

namespace RENLEZA.Aoi.Helpers
{
    public sealed class ApplySetupCoordinatorHelper : IApplySetupCoordinatorHelper
    {
        private readonly IOpenViewService _openViewService;
        private readonly IConnectDevice _connectDevice;
        private readonly IConnectCommandManager _connectCommandManager;
        private readonly ICachedParameterRepository _cachedParameterRepository;
        private readonly IDriveResetService _driveResetService;

        public ApplySetupCoordinatorHelper(IOpenViewService openViewService, IConnectDevice connectDevice,
                                            IConnectCommandManager connectCommandManager, ICachedParameterRepository cachedParameterRepository, IDriveResetService driveResetService)
        {
            _openViewService = openViewService;
            _connectDevice = connectDevice;
            _connectCommandManager = connectCommandManager;
            _cachedParameterRepository = cachedParameterRepository;
            _driveResetService = driveResetService;
        }

        public void DownloadToDrive()
        {
            //Commit all the parameters in the cache before downloading them to the drive
            _cachedParameterRepository.CommitAllParameters();

            // The command is looked up by name on every call. If no command has that name, the
            // null-conditional call skips the download, but the reset below still runs.
            var downLoadCommand = _connectCommandManager.GetCommandByName("DownloadProjectValuesToDriveCommand");
            downLoadCommand?.Execute(_connectDevice.UnderlyingDevice);
            _driveResetService.ResetDriveRemainOnline();
        }

        public void OpenAutotune()
        {
			// The view is opened inside the callback given to GoOnlineAndExecute rather than
			// directly, so when it opens depends on that method.
			_connectDevice.GoOnlineAndExecute(() => { _openViewService.OpenView("Virgo.UI.Views.GT8.Autotune"); });
        }

    }
}
