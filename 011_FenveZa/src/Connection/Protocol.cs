namespace FenveZa.Connection
{
    /// <summary>
    /// The communications protocol of an address.
    /// </summary>
    public enum Protocol
    {
        None,
        RTU,
        CTNet,
        Ethernet,
        BluetoothLE,
        TwinCATADS,
        USB,
        NFC,

        // Older names callers (013 CommsAddressType) switch on.
        Serial = RTU,
        Bluetooth = BluetoothLE
    }
}
