using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    /// <summary>
    /// Interaction logic for FunctionSs1View.xaml
    /// </summary>
    public partial class FunctionSs1View : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionSs1View"/> class.
        /// </summary>
        public FunctionSs1View()
        {
            // InitializeComponent loads the XAML and wires its named elements before the control
            // is used.
            this.InitializeComponent();
        }
    }
}
