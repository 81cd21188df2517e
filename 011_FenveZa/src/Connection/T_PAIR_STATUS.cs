namespace FenveZa.Connection
{
    /// <summary>
    /// The result of pairing with a Bluetooth device.
    /// </summary>
    public enum T_PAIR_STATUS
    {
        SUCCESS,
        ERROR_ALREADY_PAIRED
    }
}
