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
        UnidentifiedOffline,
        /// <summary>Not identified yet, as for a device built from a file.</summary>
        NotIdentified
    }
}
