using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations
{
    /// <summary>
    /// Interaction logic for LoginInputterView.xaml
    /// </summary>
    public partial class LoginInputterView : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginInputterView" /> class.
        /// </summary>
        public LoginInputterView()
        {
            // InitializeComponent loads the XAML and wires its named elements; nothing in this
            // control is usable before it runs.
            this.InitializeComponent();
        }

        #endregion

        /// <summary>
        /// A password box's password cannot be bound: each change hands the login its secure copy.
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is ViewModels.Operations.LoginEditorViewModel login)
            {
                login.SecurePassword = this.PasswordBox.SecurePassword;
            }
        }
    }
}
