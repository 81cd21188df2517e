using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    // <summary>
    // Interaction logic for FunctionSbcView.xaml
    // </summary>
    public partial class FunctionSbcView : UserControl
    {
        // <summary>
        /// Initializes a new instance of the FunctionSbcView class.
        /// </summary>
        public FunctionSbcView()
        {
            // Builds every brake editor and both GenerateMsfAlarms messages; any setup touching
            // these named fields has to come after this line.
            InitializeComponent();
        }
    }
}
