namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for the LoginIdentifyDialog UserControl.
    /// </summary>
    public partial class LoginIdentifyDialogView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoginIdentifyDialogView"/> class.
        /// </summary>
        public LoginIdentifyDialogView()
        {
            // Loads the XAML and connects its named elements and handlers. It must run before any
            // of them is used, so nothing in this constructor should come before it.
            this.InitializeComponent();
        }
    }
}
