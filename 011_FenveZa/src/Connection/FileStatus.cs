namespace FenveZa.Connection
{
    /// <summary>
    /// The status a device reports for a file; values from OkStart up mean success.
    /// </summary>
    public enum FileStatus
    {
        Timeout = -1,
        OkStart = 0,
        Ok = OkStart
    }
}
