namespace FenveZa.Virgo.ProjectActivity.Drives.Online
{
    /// <summary>
    /// How the drive's database version compares between the offline and the online device.
    /// </summary>
    public enum  DatabaseVersionMatchResult
    {
        Matched,
        ExactMatchAvailable,
        UpgradeOffline,
        DowngradeOffline
    }
}
