namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.SetupFunctions
{
    using FenveZa.Virgo.Views.Options.SafetyViews.Controls;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for FunctionAnd8View.xaml
    /// </summary>
    public partial class FunctionAnd8View : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionAnd8View"/> class.
        /// </summary>
        public FunctionAnd8View()
        {
            // The eight input editors and OutputParameter are created here, so code touching those
            // named fields must come after this call.
            this.InitializeComponent();
        }
    }
}
