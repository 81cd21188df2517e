/*
 * Code-behind whose two click handlers switch the view model between picking an existing feedback
 * device and manual entry. Each does nothing unless the DataContext is a FeedbackDeviceViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using FenveZa.FeedbackSetup.ViewModels;

namespace FenveZa.FeedbackSetup.Views
{
    public partial class FeedbackDeviceView
    {
        public FeedbackDeviceView()
        {
            InitializeComponent();
        }

        private void SelectExistingDeviceBtn_OnClick(object sender, RoutedEventArgs e)
        {
            if (DataContext is FeedbackDeviceViewModel feedbackDeviceViewModel)
            {
                feedbackDeviceViewModel.SelectingExistingFeedbackDevice = true;
                // Selecting an existing device also sets IsStock, while cancelling sets IsManual,
                // so each button leaves a matching mode.
                feedbackDeviceViewModel.IsStock = true;
            }
        }

        private void CancelFBSelectionBtn_OnClick(object sender, RoutedEventArgs e)
        {
            if (DataContext is FeedbackDeviceViewModel feedbackDeviceViewModel)
            {
                feedbackDeviceViewModel.SelectingExistingFeedbackDevice = false;
                feedbackDeviceViewModel.IsManual = true;
            }
        }
    }
}
