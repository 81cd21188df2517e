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
        DowngradeOffline,
        // Names the drive online validator and resolver (FenveZa.Virgo.Project.Drives) use; the validator returns the
        // first name of each pair, the resolver acts on the second: the online version is in the offline list, the
        // offline drive takes the next version above the online one, or the online version is above the whole list.
        Match = Matched,
        NoDifference = Matched,
        OfflineVersionMatch = ExactMatchAvailable,
        OnlineVersionHigher = ExactMatchAvailable,
        NewVersionAvailable = UpgradeOffline,
        OnlineFirmwareHigher = UpgradeOffline,
        NewVersionAvailableOnline = 4,
        OfflineVersionHigher = NewVersionAvailableOnline
    }
}
