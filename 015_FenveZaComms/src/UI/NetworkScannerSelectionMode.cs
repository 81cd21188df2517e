namespace FenveZa.Comms.UI
{
    /// <summary>
    /// Options for a Network Scanner form to allow device selection (e.g. check & connect).
    /// </summary>
    public enum NetworkScannerSelectionMode
    {
        /// <summary>
        /// None is zero and is the default, meaning no device selection is offered.
        /// </summary>
        None,
        Single,
        Multi,
        // The name the scan-and-add command (FenveZa.Virgo.Project.Drives) uses.
        MultiFromNetwork = Multi
    }
}
