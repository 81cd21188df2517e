using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    /// <summary>
    /// Interaction logic for FunctionSlaView.xaml
    /// </summary>
    public partial class FunctionSlaView : UserControl
    {
        #region Construction and Destruction

        /// <summary>
        /// Contructor
        /// </summary>
        public FunctionSlaView()
        {
            // InitializeComponent creates the editors and the two alarm message blocks; nothing
            // named here exists before this call.
            InitializeComponent();
        }

        #endregion
    }
}
