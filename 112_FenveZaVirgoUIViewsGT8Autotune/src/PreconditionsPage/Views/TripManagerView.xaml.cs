namespace FenveZa.Virgo.UI.Views.GT8.Autotune.PreconditionsPage.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using Services.UI.Views;

    /// <summary>
    /// The Trip Manager View.
    /// </summary>
    public partial class TripManagerView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TripManagerView"/> class.
        /// </summary>
        public TripManagerView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Handles the loaded event of a button.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void OnButtonLoaded(object sender, RoutedEventArgs e)
        {
            // A sender that is not a Control gives null and is ignored rather than throwing.
            var control = sender as Control;

            // Stores the owning button in the tooltip's Tag so the tooltip can reach its button.
            // Tooltips of any other type are left untouched.
            if (control != null && control.ToolTip is ViewToolTip)
            {
                (control.ToolTip as ViewToolTip).Tag = sender;
            }
        }
    }
}
