namespace FenveZa.Connection
{
    /// <summary>
    /// The drive protocol of each kind of comms address, by which a parameter file that keeps its
    /// connection gets its format version: serial (CT ANSI), CTNet, Ethernet (SM) and ADS.
    /// </summary>
    public static class DriveProtocol
    {
        public const Protocol CTANSI = Protocol.RTU;

        public const Protocol CTv2 = Protocol.CTNet;

        public const Protocol SMv1 = Protocol.Ethernet;

        public const Protocol SMv2 = Protocol.TwinCATADS;
    }
}
