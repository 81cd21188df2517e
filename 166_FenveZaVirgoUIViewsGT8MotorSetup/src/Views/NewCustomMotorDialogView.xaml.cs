using System.Windows;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.Views
{
    /// <summary>
    /// Interaction logic for NewCustomMotorDialogView.xaml
    /// </summary>
    public partial class NewCustomMotorDialogView : Window
    {
        /// <summary>
        /// Constructor for the NewCustomMotorDialogView and window initialization
        /// </summary>
        public NewCustomMotorDialogView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Closes the dialog with a true result. Only OK has a handler; Cancel leaves DialogResult
        /// unset, so ShowDialog returns false when the window closes.
        /// </summary>
        private void OnOK(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
