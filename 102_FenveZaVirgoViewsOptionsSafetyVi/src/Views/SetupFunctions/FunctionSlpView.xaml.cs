using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    // <summary>
    // Interaction logic for FunctionSlpView.xaml
    // </summary>
    public partial class FunctionSlpView : UserControl
    {
        // <summary>
        /// Initializes a new instance of the FunctionSlpView class.
        /// </summary>
        public FunctionSlpView()
        {
            // Creates the position, deceleration and reset editors plus the alarm messages; the
            // named fields stay null until this completes.
            InitializeComponent();
        }
    }
}
