namespace FenveZa.Identification
{
    /// <summary>
    /// The result of identifying the device at an address.
    /// </summary>
    public enum IdentificationStatus
    {
        Success,
        Changed,
        Unchanged,
        Timeout,
        Abnormal,
        UnidentifiedOffline
    }
}
