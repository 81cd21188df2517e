/*
 * Code-behind for a WPF user control whose constructor only loads the matching XAML markup.
 */
using System.Windows;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations
{
    /// <summary>
    /// Interaction logic for ChangeLoginDialogView.xaml
    /// </summary>
    public partial class ChangeLoginDialogView : System.Windows.Controls.UserControl
    {
        public ChangeLoginDialogView()
        {
            // Builds the visual tree declared in the XAML.
            this.InitializeComponent();
        }
    }
}
