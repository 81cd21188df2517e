namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for the LoginDialog UserControl.
    /// </summary>
    public partial class LoginDialogView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoginDialogView"/> class.
        /// </summary>
        public LoginDialogView()
        {
            // Loads the XAML for this control. Named elements are null until this call returns, so
            // later setup must stay below it.
            this.InitializeComponent();
        }
    }
}
