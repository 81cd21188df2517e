namespace FenveZa.Virgo.ProjectActivity.Drives.Online
{
    /// <summary>
    /// Says which side, if either, must change its mode to resolve a mismatch.
    /// </summary>
    public enum OnlineResolutionForMode
    {
        NoActionNeeded,
        ChangeOnline,
        ChangeOffline
    }
}
