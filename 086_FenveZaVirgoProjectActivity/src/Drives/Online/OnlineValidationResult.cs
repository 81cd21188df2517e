namespace FenveZa.Virgo.ProjectActivity.Drives.Online
{
    /// <summary>
    /// The outcome of online validation.
    /// </summary>
    public enum OnlineValidationResult
    {
        Unknown,
        Cancelled,
        Prohibited,
        Allowed,
        Resolvable
    }
}
