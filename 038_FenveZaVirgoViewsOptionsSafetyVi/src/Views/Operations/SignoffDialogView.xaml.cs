/*
 * Code-behind for a WPF user control, which the constructor builds only from its XAML.
 */
using System.Windows;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations
{
    /// <summary>
    /// Interaction logic for SignoffDialogView.xaml.
    /// </summary>
    public partial class SignoffDialogView : System.Windows.Controls.UserControl
    {
        public SignoffDialogView()
        {
            // Anything that touches named elements belongs after this line.
            this.InitializeComponent();
        }
    }
}
