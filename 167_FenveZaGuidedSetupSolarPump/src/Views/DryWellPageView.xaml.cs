using System.Windows.Controls;

namespace FenveZa.GuidedSetup.SolarPump.Views
{
    /// <summary>
    /// Interaction logic for DryWellPageView.xaml
    /// </summary>
    public partial class DryWellPageView : UserControl
    {
        // Constructors
        public DryWellPageView()
        {
            // Required so the controls declared in the markup are loaded and named.
            this.InitializeComponent();
        }
     }
}
