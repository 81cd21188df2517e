using System.ComponentModel;

namespace FenveZa.GuidedSetup.Shared.Services.DriveResetService
{
    /// <summary>
    /// Interface for handling the drive reset requests to the drive.
    /// </summary>
    public interface IDriveResetService : INotifyPropertyChanged
    {
        void ResetDrive();

        /// <summary>
        /// Resets the drive while keeping the connection online.
        /// </summary>
        void ResetDriveRemainOnline();

        /// <summary>
        /// Saves the parameters before resetting the drive and its option modules.
        /// </summary>
        void SaveAndResetDriveAndOptionModules();

        bool DriveResetInProgress { get; }
    }
}
