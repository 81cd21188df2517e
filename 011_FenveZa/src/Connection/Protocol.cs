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
        Bluetooth = BluetoothLE,
        // Name part 042 uses.
        TWINCAT_ADS = TwinCATADS,
        // Names the connection manager (041) uses; the CMP links run over the same ports.
        TCP = Ethernet,
        TcpIp = Ethernet,
        ADS = TwinCATADS,
        RS485ChannelHalfDuplex = RTU,
        CANChannel = 8,
        // Names 081's Project uses.
        Network = Ethernet,
        TwinCatAds = TwinCATADS,
        // Name 162's new drive dialog uses for drives reached over Ethernet.
        EthernetSerialTunnel = Ethernet,
        // Names the scope (039) uses: ETHERNET, and a link whose protocol is registered for the
        // address (014 CustomProtocolManager).
        ETHERNET = Ethernet,
        Custom = 9,
        // Names the drive comms helpers and commands (FenveZa.Virgo.Project.Drives) use; NetCommsServer is a drive
        // reached through a comms server on the network.
        Rtu = RTU,
        EIA485 = RTU,
        Modbus = RTU,
        IPAddress = Ethernet,
        BluetoothProtocol = BluetoothLE,
        TwinCATAds = TwinCATADS,
        NetCommsServer = 10,
        // Names the test moves (FenveZa.Setup.Controls.Scope) use: no protocol chosen, and one the address's custom protocol gives.
        NotSet = None,
        Unknown = Custom,
        // The project overview's name (FenveZa.Connect.Views.ProjectOverview).
        Ble = BluetoothLE
    }
}
