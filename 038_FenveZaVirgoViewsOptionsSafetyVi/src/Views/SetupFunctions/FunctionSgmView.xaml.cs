using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    /// <summary>
    /// Interaction logic for FunctionSgmView.xaml
    /// </summary>
    public partial class FunctionSgmView : UserControl
    {
        #region Construction and Destruction

        /// <summary>
        /// Contructor
        /// </summary>
        public FunctionSgmView()
        {
            // InitializeComponent creates the two guard switch editors and the rest; none of these
            // fields are set before it runs.
            InitializeComponent();
        }

        #endregion
    }
}
