using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    /// <summary>
    /// Interaction logic for FunctionSfisView.xaml
    /// </summary>
    public partial class FunctionSfisView : UserControl
    {
        #region Construction and Destruction

        /// <summary>
        /// Contructor
        /// </summary>
        public FunctionSfisView()
        {
            // InitializeComponent builds the ten output editors declared in the XAML; they are
            // null until this call has run.
            InitializeComponent();
        }

        #endregion
    }
}
