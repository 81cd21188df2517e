using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    /// <summary>
    /// Interaction logic for FunctionScisView.xaml
    /// </summary>
    public partial class FunctionScisView : UserControl
    {
        #region Construction and Destruction

        /// <summary>
        /// Contructor
        /// </summary>
        public FunctionScisView()
        {
            // InitializeComponent builds the named editors, four constants then four outputs; none
            // exist before this call returns.
            InitializeComponent();
        }

        #endregion
    }
}
