using System.Windows.Controls;

namespace FenveZa.GuidedSetup.SolarPump.Views
{
    /// <summary>
    /// Interaction logic for CascadePageView.xaml
    /// </summary>
    public partial class CascadePageView : UserControl
    {
        // Constructors
        public CascadePageView()
        {
            // Required so the controls declared in the markup are loaded and named.
            this.InitializeComponent();
        }
     }
}
