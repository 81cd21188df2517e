using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    // <summary>
    // Interaction logic for FunctionNorView.xaml
    // </summary>
    public partial class FunctionNorView : UserControl
    {
        // <summary>
        /// Initializes a new instance of the FunctionNorView class.
        /// </summary>
        public FunctionNorView()
        {
            // Creates InputSelectorAParameter, InputSelectorBParameter and OutputParameter from
            // the markup; before this call those fields are null and unusable.
            InitializeComponent();
        }
    }
}
