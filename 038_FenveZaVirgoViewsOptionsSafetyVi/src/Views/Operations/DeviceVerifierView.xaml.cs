namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations
{
    /// <summary>
    /// Interaction logic for DeviceVerifierView.xaml.
    /// </summary>
    public partial class DeviceVerifierView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Only loads the XAML. The identity code is entered in an Quanenia MaskedTextBox, and drive
        /// details are shown below it.
        /// </summary>
        public DeviceVerifierView()
        {
            this.InitializeComponent();
        }
    }
}
