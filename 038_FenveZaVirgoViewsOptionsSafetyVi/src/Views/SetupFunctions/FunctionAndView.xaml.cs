namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    using System.Windows.Controls;

    using FenveZa.Virgo.Views.Options.SafetyViews.Controls;

    public partial class FunctionAndView : UserControl
    {
        /// <summary>
        /// InitializeComponent builds the input A, input B and output editors from XAML; they stay
        /// null until it runs.
        /// </summary>
        public FunctionAndView()
        {
            // This call is required by the designer.
            this.InitializeComponent();
        }
    }
}
