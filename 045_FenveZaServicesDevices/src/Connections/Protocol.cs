namespace FenveZa.Services.Devices.Connections
{
    /// <summary>
    /// Defines the different protocols
    /// </summary>
    public enum Protocol
    {
        /// <summary>
        /// The RTU Protocol.
        /// </summary>
        RTU,

        /// <summary>
        /// The Ethernet Protocol.
        /// </summary>
        Ethernet
    }
}
