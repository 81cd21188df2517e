namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    using System.Windows.Controls;

    using FenveZa.Virgo.Views.Options.SafetyViews.Controls;

    public partial class FunctionSlsView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML layout and assigns the named ParameterEditor fields;
        /// any access to them before this call finds null.
        /// </summary>
        public FunctionSlsView()
        {
            // This call is required by the designer.
            this.InitializeComponent();
        }
    }
}
