using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    /// <summary>
    /// Interaction logic for FunctionAnd8View.xaml
    /// </summary>
    public partial class FunctionAnd8View : UserControl
    {
        #region Construction and Destruction

        /// <summary>
        /// Contructor
        /// </summary>
        public FunctionAnd8View()
        {
            // InitializeComponent loads the XAML and creates the nine named editors, eight inputs
            // then the output; they are null until it runs.
            InitializeComponent();
        }

        #endregion
    }
}
