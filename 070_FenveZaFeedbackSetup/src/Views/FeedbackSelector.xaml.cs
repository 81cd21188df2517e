/*
 * Code-behind for a DriveConfigurationControl that asks WPF to requery commands when its
 * Intellibox search completes.
 */
using System.Windows.Input;
using FenveZa.DeviceSelectionControls;
using FeserWard.Controls;

namespace FenveZa.FeedbackSetup.Views
{
    public partial class FeedbackSelector : DriveConfigurationControl
    {
        public FeedbackSelector()
        {
            this.InitializeComponent();
        }

        private void Intellibox_OnSearchCompleted()
        {
            // Makes bound commands re-evaluate CanExecute against the new search results.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
