using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    /// <summary>
    /// Interaction logic for FunctionSdiView.xaml
    /// </summary>
    public partial class FunctionSdiView : UserControl
    {
        #region Construction and Destruction

        /// <summary>
        /// Contructor
        /// </summary>
        public FunctionSdiView()
        {
            // InitializeComponent builds the direction, tolerance and output editors; until this
            // call runs each of these fields is null.
            InitializeComponent();
        }

        #endregion
    }
}
