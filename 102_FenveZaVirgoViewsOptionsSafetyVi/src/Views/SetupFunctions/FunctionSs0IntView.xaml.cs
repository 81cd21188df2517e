using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    /// <summary>
    /// Interaction logic for FunctionSs0IntView.xaml
    /// </summary>
    public partial class FunctionSs0IntView : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionSs0IntView" /> class.
        /// </summary>
        public FunctionSs0IntView()
        {
            // InitializeComponent loads the XAML and wires its named elements; nothing in this
            // control works before it.
            this.InitializeComponent();
        }

        #endregion
    }
}
