/*
 * Chooses between no backup, backing up and restoring.
 */
namespace FenveZa.Virgo.Drive.FirmwareTransfer.Options
{
    public enum BackupAction
    {
        None,
        Backup,
        Restore
    }
}
