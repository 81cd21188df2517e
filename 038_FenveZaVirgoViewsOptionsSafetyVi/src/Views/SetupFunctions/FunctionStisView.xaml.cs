using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    /// <summary>
    /// Interaction logic for FunctionStisView.xaml
    /// </summary>
    public partial class FunctionStisView : UserControl
    {
        #region Construction and Destruction

        /// <summary>
        /// Contructor
        /// </summary>
        public FunctionStisView()
        {
            // InitializeComponent builds the ten output editors from the XAML; touching any of
            // them before this call finds null.
            InitializeComponent();
        }

        #endregion
    }
}
