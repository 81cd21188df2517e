namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    using System.Windows.Controls;

    using FenveZa.Virgo.Views.Options.SafetyViews.Controls;

    public partial class FunctionSs2View : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML layout and assigns the named editors and message
        /// blocks; they are null before this call.
        /// </summary>
        public FunctionSs2View()
        {
            // This call is required by the designer.
            this.InitializeComponent();
        }
    }
}
