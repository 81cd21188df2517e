using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    // <summary>
    // Interaction logic for FunctionSosView.xaml
    // </summary>
    public partial class FunctionSosView : UserControl
    {
        // <summary>
        /// Initializes a new instance of the FunctionSosView class.
        /// </summary>
        public FunctionSosView()
        {
            // Builds the standstill and zero-speed editors and the alarm messages; work with these
            // named fields only after this call returns.
            InitializeComponent();
        }
    }
}
