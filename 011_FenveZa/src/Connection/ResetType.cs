namespace FenveZa.Connection
{
    /// <summary>
    /// The kind of reset ICommsOperations.Reset asks of a device; the value is the device's own
    /// reset code, passed on as it is. Named values come with the parts that use them.
    /// </summary>
    public enum ResetType
    {
    }
}
