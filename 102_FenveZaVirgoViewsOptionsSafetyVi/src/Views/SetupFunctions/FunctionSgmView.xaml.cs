namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    using FenveZa.Virgo.Views.Options.SafetyViews.Controls;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for FunctionSgmView.xaml
    /// </summary>
    public partial class FunctionSgmView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionSgmView"/> class.
        /// </summary>
        public FunctionSgmView()
        {
            // Both guard switch selector editors and the monitoring time editor get their fields
            // from this call, so they're unusable before it runs.
            this.InitializeComponent();
        }
    }
}
