namespace FenveZa.GuidedSetup.Shared.Helpers
{
    /// <summary>
    /// This is a helper to apply set up coordinator.
    /// </summary>
    public interface IApplySetupCoordinatorHelper
    {
        /// <summary>
        /// Sends the setup to the drive; DownloadSaveResetCommand calls this before it saves and
        /// resets.
        /// </summary>
        void DownloadToDrive();

        void OpenAutotune();
    }
}
