/*
 * Declares a factory that creates the download-save-reset command and the save-and-reset command.
 */
using RENLEZA.Aoi.Commands;

namespace RENLEZA.Aoi.Factories
{
    public interface ICommandAutoFactory
    {
        DownloadSaveResetCommand CreateDownloadSaveResetCommand();

        SaveAndResetCommand CreateSaveResetCommand();
    }
}
