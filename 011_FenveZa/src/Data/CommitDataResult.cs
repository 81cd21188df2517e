namespace FenveZa.Data
{
    /// <summary>
    /// The result of committing data.
    /// </summary>
    public enum CommitDataResult
    {
        Unknown,
        DataSent,
        Success,
        Failed,
        Exception
    }
}
