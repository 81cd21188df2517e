using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    // <summary>
    // Interaction logic for FunctionSsmView.xaml
    // </summary>
    public partial class FunctionSsmView : UserControl
    {
        // <summary>
        /// Initializes a new instance of the FunctionSsmView class.
        /// </summary>
        public FunctionSsmView()
        {
            // Loads the markup that creates the four Ssm editors; any code reading those fields
            // before this call would see null.
            InitializeComponent();
        }
    }
}
