/*
 * Creating this WPF user control only loads the layout that its XAML defines.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations
{
    /// <summary>
    /// Interaction logic for StopExecutionDialogView.xaml.
    /// </summary>
    public partial class StopExecutionDialogView : System.Windows.Controls.UserControl
    {
        public StopExecutionDialogView()
        {
            // Builds the visual tree and connects named fields before the constructor returns.
            this.InitializeComponent();
        }
    }
}
