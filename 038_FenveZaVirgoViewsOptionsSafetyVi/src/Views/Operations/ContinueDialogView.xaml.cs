/*
 * Creating this WPF user control loads its XAML layout, and the constructor adds nothing else.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations
{
    /// <summary>
    /// Interaction logic for ContinueDialogView.xaml.
    /// </summary>
    public partial class ContinueDialogView : System.Windows.Controls.UserControl
    {
        public ContinueDialogView()
        {
            // Named XAML elements exist only after this call.
            this.InitializeComponent();
        }
    }
}
