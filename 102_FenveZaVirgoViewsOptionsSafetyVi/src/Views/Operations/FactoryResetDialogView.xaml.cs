using System.Windows;
using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations
{
    /// <summary>
    /// Interaction logic for FactoryResetDialogView.xaml
    /// </summary>
    public partial class FactoryResetDialogView : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FactoryResetDialogView"/> class.
        /// </summary>
        public FactoryResetDialogView()
        {
            // InitializeComponent loads the XAML and wires its named elements; nothing in this
            // control is usable before it runs.
            this.InitializeComponent();
        }

        #endregion
    }
}
