/*
 * Creating this WPF user control only parses and applies its XAML definition.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations
{
    /// <summary>
    /// Interaction logic for FactoryResetDialogView.xaml.
    /// </summary>
    public partial class FactoryResetDialogView : System.Windows.Controls.UserControl
    {
        public FactoryResetDialogView()
        {
            // Loads the markup and connects its named elements to fields.
            this.InitializeComponent();
        }
    }
}
