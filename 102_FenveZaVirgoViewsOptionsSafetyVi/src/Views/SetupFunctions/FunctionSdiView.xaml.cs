using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    // <summary>
    // Interaction logic for FunctionSdiView.xaml
    // </summary>
    public partial class FunctionSdiView : UserControl
    {
        // <summary>
        /// Initializes a new instance of the FunctionSdiView class.
        /// </summary>
        public FunctionSdiView()
        {
            // Loads the markup and creates the three ParameterEditor fields; they stay null until
            // this runs, so touch them only afterwards.
            InitializeComponent();
        }
    }
}
