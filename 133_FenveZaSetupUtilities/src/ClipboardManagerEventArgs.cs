namespace FenveZa.Setup.Utilities
{
    using System;

    /// <summary>
    /// Provides the event arguments when data is added to the clipboard.
    /// </summary>
    public class ClipboardManagerEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the format of the data that was added to the clipboard.
        /// </summary>
        public string DataFormat { get; set; }
    }
}
