/*
 * Creating this WPF user control loads its XAML, and the constructor does nothing more.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations
{
    /// <summary>
    /// Interaction logic for LoginInputterView.xaml.
    /// </summary>
    public partial class LoginInputterView : System.Windows.Controls.UserControl
    {
        public LoginInputterView()
        {
            // Builds the element tree from the compiled markup.
            this.InitializeComponent();
        }
    }
}
