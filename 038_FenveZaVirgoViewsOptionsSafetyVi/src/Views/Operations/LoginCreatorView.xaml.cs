/*
 * Code-behind for a WPF user control whose constructor just loads its XAML.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations
{
    /// <summary>
    /// Interaction logic for LoginCreatorView.xaml.
    /// </summary>
    public partial class LoginCreatorView : System.Windows.Controls.UserControl
    {
        public LoginCreatorView()
        {
            // Named elements are assigned to fields only after this call.
            this.InitializeComponent();
        }
    }
}
