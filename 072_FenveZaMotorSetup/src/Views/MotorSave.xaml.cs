/*
 * Code-behind for a motor-saving view whose save button passes the click to the view model, which
 * builds a custom motor from manually entered settings.
 */
using FenveZa.MotorSetup.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace FenveZa.MotorSetup.Views
{
    /// <summary>
    /// Interaction logic for MotorSave.xaml
    /// </summary>
    public partial class MotorSave : UserControl
    {
        public MotorSave()
        {
            InitializeComponent();
        }

        private void SaveMotorBtn_Click(object sender, RoutedEventArgs e)
        {
            // A DataContext that is null or of another type makes the click do nothing.
            var viewModel = DataContext as ExtendedMotorSetupViewModel;
            if (viewModel != null)
            {
                viewModel.CreateCustomMotorFromManualSettings();
            }
        }
    }
}
