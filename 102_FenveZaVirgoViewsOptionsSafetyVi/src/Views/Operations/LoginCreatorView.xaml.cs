using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations
{
    /// <summary>
    /// Interaction logic for LoginCreatorView.xaml
    /// </summary>
    public partial class LoginCreatorView : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginCreatorView"/> class.
        /// </summary>
        public LoginCreatorView()
        {
            // InitializeComponent loads the XAML and wires its named elements; nothing in this
            // control is usable before it runs.
            this.InitializeComponent();
        }

        #endregion

        /// <summary>
        /// A password box's password cannot be bound: each change hands the new login its secure copy.
        /// </summary>
        private void OnPasswordChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.DataContext is ViewModels.Operations.LoginCreatorViewModel login)
            {
                login.SecurePassword = this.Password.SecurePassword;
            }
        }

        private void OnConfirmPasswordChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.DataContext is ViewModels.Operations.LoginCreatorViewModel login)
            {
                login.ConfirmationSecurePassword = this.ConfirmPassword.SecurePassword;
            }
        }
    }
}
