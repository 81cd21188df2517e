using System.Windows.Controls;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations
{
    /// <summary>
    /// Interaction logic for DownloadDialogView.xaml
    /// </summary>
    public partial class DownloadDialogView : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadDialogView"/> class.
        /// </summary>
        public DownloadDialogView()
        {
            // InitializeComponent loads the XAML and wires its named elements; nothing in this
            // control works before it.
            this.InitializeComponent();
        }

        #endregion
    }
}
