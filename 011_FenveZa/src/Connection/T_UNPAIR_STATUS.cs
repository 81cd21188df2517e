namespace FenveZa.Connection
{
    /// <summary>
    /// The result of removing the pairing with a Bluetooth device (014 BluetoothLEUtilities.UnPair).
    /// </summary>
    public enum T_UNPAIR_STATUS
    {
        UNPAIR_STATUS_UNPAIRED,
        UNPAIR_STATUS_ALREADY_UNPAIRED,
        UNPAIR_STATUS_OPERATION_ALREADY_IN_PROGRESS,
        UNPAIR_STATUS_ACCESS_DENIED,
        UNPAIR_STATUS_FAILED,
        UNPAIR_STATUS_FAILED_DEVICE_NOT_FOUND,

        // The names 012's BluetoothMACAddressControl checks.
        UNPAIR_DONE = UNPAIR_STATUS_UNPAIRED,
        UNPAIR_FAILED = UNPAIR_STATUS_FAILED
    }
}
