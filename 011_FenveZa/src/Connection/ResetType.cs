namespace FenveZa.Connection
{
    /// <summary>
    /// The kind of reset ICommsOperations.Reset asks of a device; the value is the device's own
    /// reset code, passed on as it is.
    /// </summary>
    public enum ResetType
    {
        Full = 0,
    }
}
