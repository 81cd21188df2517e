namespace FenveZa.Virgo.UI.Views.GT8.LogicFunction.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for LogicFunctionMainView.xaml
    /// </summary>
    public partial class LogicFunctionMainView : UserControl
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="LogicFunctionMainView" /> class.
        /// </summary>
        public LogicFunctionMainView()
        {
            // The view shows one FunctionView for each entry in the Functions collection, and each
            // FunctionView uses that function view model as its data context.
            this.InitializeComponent();
        }

        #endregion
    }
}
