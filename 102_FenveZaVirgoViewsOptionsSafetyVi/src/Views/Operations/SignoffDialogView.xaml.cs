using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations
{
    /// <summary>
    /// Interaction logic for SignOffDialogView.xaml
    /// </summary>
    public partial class SignoffDialogView : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SignoffDialogView" /> class.
        /// </summary>
        public SignoffDialogView()
        {
            // InitializeComponent loads the XAML and wires its named elements; nothing in this
            // control works before it.
            this.InitializeComponent();
        }

        #endregion
    }
}
