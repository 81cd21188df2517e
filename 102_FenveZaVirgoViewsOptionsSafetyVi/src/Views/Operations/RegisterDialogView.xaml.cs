namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for the RegisterDialog UserControl.
    /// </summary>
    public partial class RegisterDialogView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RegisterDialogView"/> class.
        /// </summary>
        public RegisterDialogView()
        {
            // Loads the XAML and connects its elements. Code in this constructor that touches
            // named elements must come after this call.
            this.InitializeComponent();
        }
    }
}
