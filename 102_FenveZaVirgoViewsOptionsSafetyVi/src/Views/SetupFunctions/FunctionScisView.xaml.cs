namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    using FenveZa.Virgo.Views.Options.SafetyViews.Controls;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for FunctionScisView.xaml
    /// </summary>
    public partial class FunctionScisView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionScisView"/> class.
        /// </summary>
        public FunctionScisView()
        {
            // InitializeComponent creates the four constant and four output editors in XAML order;
            // their named fields are null before this call.
            this.InitializeComponent();
        }
    }
}
