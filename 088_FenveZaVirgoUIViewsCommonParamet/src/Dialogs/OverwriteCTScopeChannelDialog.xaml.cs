using System.Windows;

namespace FenveZa.Virgo.UI.Views.Common.ParameterListings.Dialogs
{
    /// <summary>
    /// Dialog to get a user supplied value for parameter channel overwrite.
    /// </summary>
    public partial class OverwriteCTScopeChannelDialog
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OverwriteCTScopeChannelDialog"/> class.
        /// </summary>
        public OverwriteCTScopeChannelDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the parameter Channel.
        /// </summary>
        public int Channel
        {
            // An empty edit box gives a null Value, which is reported as 0 rather than thrown.
            get { return this.OverwriteChannel.Value.HasValue ? this.OverwriteChannel.Value.Value : 0; }
            set { this.OverwriteChannel.Value = value; }
        }

        #region Command Handlers

        /// <summary>
        /// Dialog specific implementation for the OK button command.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">EventArgs have no meaning.</param>
        private void OKButtonClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a modal dialog closes it and makes ShowDialog return true.
            this.DialogResult = true;
        }

        /// <summary>
        /// Dialog specific implementation for the Cancel button command.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">EventArgs have no meaning.</param>
        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            // Resetting before closing makes a cancelled dialog report Channel 0, so a caller
            // cannot tell Cancel from an empty OK by Channel alone and must check DialogResult.
            this.Channel = new int();
            this.DialogResult = false;
        }

        #endregion
    }
}
