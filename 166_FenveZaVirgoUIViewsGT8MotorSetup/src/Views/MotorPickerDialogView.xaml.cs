/*
 * Code-behind for a modal picker window. The OK handler sets DialogResult to true, which closes a
 * window opened with ShowDialog and makes that call return true.
 */
using System.Windows;
using NLog;

namespace FenveZa.Virgo.UI.Views.GT8.MotorSetup.Views
{
    /// <summary>
    /// Interaction logic for MotorPickerDialogView.xaml
    /// </summary>
    public partial class MotorPickerDialogView : Window
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Constructor for the MotorPickerDialogView
        /// </summary>
        public MotorPickerDialogView()
        {
            InitializeComponent();
        }
                   
        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }           
    }
}
