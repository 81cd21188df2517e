namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for FunctionSfisView.xaml
    /// </summary>
    public partial class FunctionSfisView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionSfisView"/> class.
        /// </summary>
        public FunctionSfisView()
        {
            // The ten output editors exist only after this call, so any setup using their fields
            // must follow it.
            this.InitializeComponent();
        }
    }
}
