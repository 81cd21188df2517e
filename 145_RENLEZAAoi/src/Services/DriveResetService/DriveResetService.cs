namespace RENLEZA.Aoi.Services.DriveResetService
{
    using FenveZa.Connect.Extensions;
    using RENLEZA.Aoi.ExtensionMethods;
    using RENLEZA.Aoi.Functions.DriveResetService;
    using RENLEZA.Aoi.ViewModels;

    /// <summary>
    /// Drive reset service.
    /// </summary>
    /// <seealso cref="IDriveResetService" />
    public sealed class DriveResetService : BindableBase, IDriveResetService
    {
        private readonly IConnectDevice _connectDevice;
        private readonly IDriveResetServiceFunctions _driveResetServiceFunctions;
        private bool _driveResetInProgress;

        /// <summary>
        /// Initializes a new instance of the <see cref="DriveResetService" /> class.
        /// </summary>
        /// <param name="connectDevice">The connect device.</param>
        /// <param name="driveResetServiceFunctions">The drive reset service functions.</param>
        public DriveResetService(IConnectDevice connectDevice, IDriveResetServiceFunctions driveResetServiceFunctions)
        {
            _connectDevice = connectDevice;
            _driveResetServiceFunctions = driveResetServiceFunctions;
        }

        /// <summary>
        /// Resets the drive.
        /// </summary>
        public void ResetDrive()
        {
            ResetDriveImpl(true);
        }

        /// <summary>
        /// Resets the drive, remaining online.
        /// </summary>
        public void ResetDriveRemainOnline()
        {
            ResetDriveImpl(false);
        }

        /// <summary>
        /// Saves the drive, and resets the drive and option modules.
        /// </summary>
        public void SaveAndResetDriveAndOptionModules()
        {
            // The device is brought online first, because saving and resetting need a connection.
            _connectDevice.GoOnlineAndExecute(() =>
            {
                try
                {
                    // The flag is set inside the try block, so finally always clears it even when
                    // the reset throws.
                    DriveResetInProgress = true;
                    _driveResetServiceFunctions.SaveAndResetDrive();
                }
                finally
                {
                    DriveResetInProgress = false;
                }
            });
        }

        /// <summary>
        /// Gets a value indicating whether a drive reset is in progress.
        /// </summary>
        /// <value>
        /// <c>true</c> if a drive reset is in progress; otherwise, <c>false</c>.
        /// </value>
        public bool DriveResetInProgress
        {
            get => _driveResetInProgress;
            private set => SetProperty(ref _driveResetInProgress, value);
        }

        /// <summary>
        /// The drive reset.
        /// </summary>
        /// <param name="goOffline">A flag to determine if the reset should be performed off-line.</param>
        private void ResetDriveImpl(bool goOffline)
        {
            // Both reset variants share this body and differ only in whether the device goes
            // offline afterwards.
            _connectDevice.GoOnlineAndExecute(() =>
            {
                try
                {
                    DriveResetInProgress = true;
                    _driveResetServiceFunctions.ResetDrive();
                    // Going offline happens only after a successful reset. If the reset throws,
                    // the device stays online.
                    if (goOffline)
                    {
                        // The in-progress flag stays true until the device has gone offline,
                        // because the finally block runs afterwards.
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
