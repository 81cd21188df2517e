namespace FenveZa.Virgo.ProjectActivity.Drives.Online
{
    /// <summary>
    /// Says which side, if either, must change its mode to resolve a mismatch.
    /// </summary>
    public enum OnlineResolutionForMode
    {
        NoActionNeeded,
        ChangeOnline,
        ChangeOffline,
        // Names the online resolver dialog uses: keep the offline mode (the drive takes it), or update it from the drive.
        KeepOffline = ChangeOnline,
        UpdateOffline = ChangeOffline,
        // Names the drive online resolver (FenveZa.Virgo.Project.Drives) uses: the offline file is sent to the drive,
        // or the drive is read into the offline file.
        UpdateOnlineModeWithOfflineMode = ChangeOnline,
        UploadSingleCategory = ChangeOnline,
        FullUpload = ChangeOffline
    }
}
