namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Operations
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for the UploadDialog UserControl.
    /// </summary>
    public partial class UploadDialogView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UploadDialogView"/> class.
        /// </summary>
        public UploadDialogView()
        {
            // Loads the XAML for this control. Named elements stay null until it returns, so any
            // setup must go after it.
            this.InitializeComponent();
        }
    }
}
