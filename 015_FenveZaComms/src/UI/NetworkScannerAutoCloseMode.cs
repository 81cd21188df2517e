namespace FenveZa.Comms.UI
{
    /// <summary>
    /// Options for how to auto-close a Network Scanner form (identify or browse).
    /// </summary>
    public enum NetworkScannerAutoCloseMode
    {
        /// <summary>
        /// Values follow declaration order, so NoClose is zero and is the default.
        /// </summary>
        NoClose,           // Don't close after discovery completes
        CloseOnSuccess,    // Only close if discovery found something
        CloseOnSuccessAndWarnings,    // Only close if discovery found something with no warnings
        // The name the scan-and-add command (FenveZa.Virgo.Project.Drives) uses.
        None = NoClose
    }
}
