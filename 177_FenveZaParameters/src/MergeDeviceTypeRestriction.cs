namespace FenveZa.Parameters
{
    /// <summary>
    /// The device match required before a merge.
    /// </summary>
    public enum MergeDeviceTypeRestriction
    {
        // No device type restrictions
        None,

        // Merge restricted to family.
        Family,

        // Restrict merge to fully matching device
        FullMatch,

        // Try to detect the type based on the device
        AutoDetect,
        // The transfer manager's merge from a drive into its archive (FenveZa.Services.Transfer.TransferManager).
        DriveToArchive,
        // The media card manager (FenveZa.Connect.Views.MediaCard): a file into a drive; checked as FullMatch is.
        DriveOnly,
        // The name the drive upload command (FenveZa.Virgo.Project.Drives) uses.
        MustBeSameType = FullMatch
    }
}
