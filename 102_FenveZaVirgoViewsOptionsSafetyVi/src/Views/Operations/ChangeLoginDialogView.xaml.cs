using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations
{
    /// <summary>
    /// Interaction logic for ChangeLoginDialogView.xaml
    /// </summary>
    public partial class ChangeLoginDialogView : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeLoginDialogView"/> class.
        /// </summary>
        public ChangeLoginDialogView()
        {
            // InitializeComponent loads the XAML and wires its named elements; nothing in this
            // control is usable before it runs.
            this.InitializeComponent();
        }

        #endregion
    }
}
