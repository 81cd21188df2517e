namespace FenveZa.UICommon.WPFCustomControls.BluetoothAddressInput
{
    /// <summary>
    /// A Bluetooth device Windows lists as paired: its name, PnP device id and MAC address
    /// (colon-separated hex pairs).
    /// </summary>
    public class PairedBluetoothDevice
    {
        public PairedBluetoothDevice(string name, string deviceId, string macAddress)
        {
            Name = name;
            DeviceId = deviceId;
            MacAddress = macAddress;
        }

        public string Name { get; }

        public string DeviceId { get; }

        public string MacAddress { get; }

        public override string ToString()
        {
            return $"{Name} ({MacAddress})";
        }
    }
}
