using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    // <summary>
    // Interaction logic for FunctionSesView.xaml
    // </summary>
    public partial class FunctionSesView : UserControl
    {
        // <summary>
        /// Initializes a new instance of the FunctionSesView class.
        /// </summary>
        public FunctionSesView()
        {
            // Builds the editors and both advisory TextBlocks from the markup; code using
            // StartResetAdvisoryMessage or AutoResetAdvisoryMessage must follow this call.
            InitializeComponent();
        }
    }
}
