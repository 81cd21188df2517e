using FenveZa.GuidedSetup.Shared.Commands;

namespace FenveZa.GuidedSetup.Shared.Factories
{
    /// <summary>
    /// Creates the two commands on demand so their dependencies are injected.
    /// </summary>
    public interface ICommandAutoFactory
    {
        /// <summary>
        /// Creates an instance of <see cref="DownloadSaveResetCommand"/>
        /// </summary>
        /// <returns> The instance of DownloadSaveResetCommand</returns>
        DownloadSaveResetCommand CreateDownloadSaveResetCommand();

        /// <summary>
        /// Creates an instance of <see cref="SaveAndResetCommand"/>
        /// </summary>
        /// <returns>The instance of SaveAndResetCommand</returns>
        SaveAndResetCommand CreateSaveResetCommand();
    }
}
