namespace FenveZa.Setup.Utilities
{
    using System.Windows;

    /// <summary>
    /// Provide windows clipboard access.
    /// </summary>
    public class ClipboardManager
    {
        /// <summary>
        /// Represents a callback method used when data is added to the clipboard.
        /// </summary>
        public delegate void ClipboardDataAddedHandler(object sender, ClipboardManagerEventArgs e);

        /// <summary>
        /// Event that gets fired when data is added to the clipboard.
        /// </summary>
        public event ClipboardDataAddedHandler ClipboardDataAdded;

        /// <summary>
        /// Adds text to the clipboard.
        /// </summary>
        /// <param name="Data">Data to store in the clipboard.</param>
        public void AddDataToClipboard(string Data)
        {
            // Clipboard.SetText throws on null or empty text, and it can throw when another
            // process holds the clipboard.
            Clipboard.SetText(Data);

            // Nothing is raised when SetText throws, so handlers only see copies that succeeded.
            if (ClipboardDataAdded != null)
            {
                // DataFormat is left unset in these arguments, so handlers get null for it.
                ClipboardDataAdded(this, new ClipboardManagerEventArgs());
            }
        }

        /// <summary>
        /// Gets text from the clipboard.
        /// </summary>
        /// <returns>The text contained within the clipboard.</returns>
        public string GetDataFromClipboard()
        {
            // Returns null rather than an empty string when the clipboard holds no text.
            return this.ContainsData() ? Clipboard.GetText() : null;
        }

        /// <summary>
        /// Returns whether or not the clipboard contains data.
        /// </summary>
        /// <returns>Whether or not the clipboard contains data.</returns>
        public bool ContainsData()
        {
            return Clipboard.ContainsData(DataFormats.Text);
        }
    }
}
