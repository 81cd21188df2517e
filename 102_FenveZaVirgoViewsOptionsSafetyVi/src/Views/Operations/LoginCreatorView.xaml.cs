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
    }
}
