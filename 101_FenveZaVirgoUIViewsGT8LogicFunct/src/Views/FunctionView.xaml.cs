namespace FenveZa.Virgo.UI.Views.GT8.LogicFunction.Views
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for functions one and two
    /// </summary>
    public partial class FunctionView : UserControl
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionView" /> class.
        /// </summary>
        public FunctionView()
        {
            // The data context is a FunctionViewModel. The pickers and inverters inside it rebind
            // to that model's wrapper and parameter properties.
            this.InitializeComponent();
        }

        #endregion
    }
}
