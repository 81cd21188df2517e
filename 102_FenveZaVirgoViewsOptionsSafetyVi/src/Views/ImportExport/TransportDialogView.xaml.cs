namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.ImportExport
{
    using FenveZa.Virgo.Views.Options.SafetyViews.ImportExport;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for the TransportDialog UserControl.
    /// </summary>
    public partial class TransportDialogView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransportDialogView"/> class.
        /// </summary>
        public TransportDialogView()
        {
            // Loads the XAML and attaches the row and cell handlers below, which are named in the
            // markup rather than subscribed here.
            this.InitializeComponent();
        }

        /// <summary>
        /// Called when a DataGridRow's preview key down event is executed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnDataGridRow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Space toggles the flag; every other key passes through untouched to the grid's
            // normal keyboard handling.
            if (e.Key == Key.Space)
            {
                DataGridRow pairedConfigRow = sender as DataGridRow;
                if (pairedConfigRow != null)
                {
                    // A row whose DataContext is not a PairedConfig, such as a placeholder row, is
                    // ignored and the key goes on to the grid.
                    PairedConfig pairedConfig = pairedConfigRow.DataContext as PairedConfig;
                    if (pairedConfig != null)
                    {
                        // The selection lives in the bound PairedConfig flag, not in the grid's
                        // own row selection, so each press flips the item.
                        pairedConfig.IsSelected = !pairedConfig.IsSelected;
                        // Marking the preview event handled stops Space from also reaching the
                        // grid and its cells, which would otherwise act on the same key.
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Called when a Grid used to trigger paired config selection triggers a MouseLeftButtonDown event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void OnSelectionCellGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The event is left unhandled, so the click still routes on to the grid after the flag
            // is flipped.
            Grid clickedGrid = sender as Grid;
            if (clickedGrid != null)
            {
                PairedConfig pairedConfig = clickedGrid.DataContext as PairedConfig;
                if (pairedConfig != null)
                {
                    // Each click flips the flag, so two clicks leave the item as it was.
                    pairedConfig.IsSelected = !pairedConfig.IsSelected;
                }
            }
        }
    }
}
