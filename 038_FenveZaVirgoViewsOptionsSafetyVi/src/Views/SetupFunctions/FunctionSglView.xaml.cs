using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    /// <summary>
    /// Interaction logic for FunctionSglView.xaml
    /// </summary>
    public partial class FunctionSglView : UserControl
    {
        #region Construction and Destruction

        /// <summary>
        /// Contructor
        /// </summary>
        public FunctionSglView()
        {
            // InitializeComponent builds the eight guard locking editors in XAML order; before
            // this call every named field is null.
            InitializeComponent();
        }

        #endregion
    }
}
