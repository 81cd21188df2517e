namespace FenveZa.Comms.UI
{
    /// <summary>
    /// Options for how detailed the network scanner should be.
    /// </summary>
    public enum NetworkScannerUiMode
    {
        /// <summary>
        /// Just a list of device names and icons.
        /// </summary>
        Minimal,

        /// <summary>
        /// List of device names and icons, plus, e.g. any warning info.
        /// </summary>
        Normal,

        /// <summary>
        /// List of device names and icons as well as addresses, serial numbers and more.
        /// </summary>
        Detailed,
    }
}
