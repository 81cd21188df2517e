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
        Exception,
        // The name the extensions' view host (FenveZa.Connect.Extensions.Impl) uses.
        Ok = Success,
        // Names the GT8 ramps view (104) uses.
        Succeeded = Success,
        None = Unknown,
        // The GT8 motor setup view (166): the data is sent, its outcome follows in DataCommitted.
        Pending = DataSent,
        // The motor setup view (072) reports its commit complete.
        SuccessfulComplete = Success
    }
}
