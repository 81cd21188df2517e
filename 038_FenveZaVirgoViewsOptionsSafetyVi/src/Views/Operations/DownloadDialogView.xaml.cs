/*
 * Code-behind for a WPF user control, which the constructor builds by loading its XAML.
 */
using System.Windows;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations
{
    /// <summary>
    /// Interaction logic for DownloadDialogView.xaml.
    /// </summary>
    public partial class DownloadDialogView : System.Windows.Controls.UserControl
    {
        public DownloadDialogView()
        {
            // Any code that reads named elements must come after this call.
            this.InitializeComponent();
        }
    }
}
